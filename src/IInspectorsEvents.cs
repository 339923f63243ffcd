/*
 * Imports the COM event interface raised when a new inspector window opens; the inspector arrives
 * as an untyped interface pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace evdeza.company.outlook.addin
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("00063079-0000-0000-C000-000000000046")]
    public interface IInspectorsEvents
    {
        [DispId(61441)]
        void NewInspector([In][MarshalAs(UnmanagedType.Interface)] object Inspector);
    }
}
