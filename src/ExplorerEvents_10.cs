/*
 * Imports the COM explorer event interface by its GUID, so Outlook can invoke SelectionChange and
 * Close through the dispatch IDs given.
 */
using System.Runtime.InteropServices;

namespace evdeza.company.outlook.addin
{
    [ComImport]
    [Guid("0006300F-0000-0000-C000-000000000046")]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    public interface ExplorerEvents_10
    {
        [DispId(61447)]
        void SelectionChange();

        [DispId(61448)]
        void Close();
    }
}
