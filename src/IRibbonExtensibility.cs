/*
 * Office calls GetCustomUI with a ribbon ID and loads the returned string as ribbon XML.
 */
using System.Runtime.InteropServices;

namespace evdeza.company.outlook.addin
{
    [ComImport]
    [Guid("000C0396-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IRibbonExtensibility
    {
        string GetCustomUI([In][MarshalAs(UnmanagedType.BStr)] string RibbonID);
    }
}
