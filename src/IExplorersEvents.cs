/*
 * Imports the COM event interface raised when a new explorer window opens; the explorer arrives as
 * an untyped interface pointer.
 */
using System;
using System.Runtime.InteropServices;

namespace evdeza.company.outlook.addin
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [Guid("00063078-0000-0000-C000-000000000046")]
    public interface IExplorersEvents
    {
        [DispId(61441)]
        void NewExplorer([In][MarshalAs(UnmanagedType.Interface)] object Explorer);
    }
}
