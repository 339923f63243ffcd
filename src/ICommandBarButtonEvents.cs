/*
 * Imports the Office command-bar button event interface; Click passes the clicked control and a
 * cancel flag by reference.
 */
using System;
using System.Runtime.InteropServices;

namespace evdeza.company.outlook.addin
{
    [ComImport]
    [Guid("000c0351-0000-0000-c000-000000000046")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface ICommandBarButtonEvents
    {
        [DispId(1)]
        void Click(object ctrl, ref bool cancel);
    }
}
