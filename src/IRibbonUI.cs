/*
 * Imports the ribbon UI handle; Invalidate refreshes every control, while InvalidateControl
 * refreshes only the control with the given ID.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace evdeza.company.outlook.addin
{
    [ComImport]
    [Guid("000C03A7-0000-0000-C000-000000000046")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IRibbonUI
    {
        [DispId(1)]
        void Invalidate();

        [DispId(2)]
        void InvalidateControl([In] [MarshalAs(UnmanagedType.BStr)] string ControlID);
    }
}
