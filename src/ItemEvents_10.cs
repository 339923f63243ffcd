/*
 * Imports the item event interface with only Close declared; a sink may set cancel to keep the
 * item open.
 */
using System;
using System.Runtime.InteropServices;

namespace evdeza.company.outlook.addin
{
    [ComImport]
    [Guid("0006302B-0000-0000-C000-000000000046")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface ItemEvents_10
    {
        [DispId(61444)]
        void Close(ref bool cancel);
    }
}
