/*
 * Imports the Office ribbon control interface that ribbon callbacks receive. Id, Context and Tag
 * are read-only and are fetched through dispatch IDs 1 to 3. Id and Tag come back as BSTR strings,
 * and Context comes back as a dispatch object.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace evdeza.company.outlook.addin
{
    [ComImport]
    [Guid("000C0395-0000-0000-C000-000000000046")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IRibbonControl
    {
        [DispId(1)]
        string Id { [MethodImpl(MethodImplOptions.InternalCall)][DispId(1)][return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(2)]
        object Context { [MethodImpl(MethodImplOptions.InternalCall)][DispId(2)][return: MarshalAs(UnmanagedType.IDispatch)] get; }

        [DispId(3)]
        string Tag { [MethodImpl(MethodImplOptions.InternalCall)][DispId(3)][return: MarshalAs(UnmanagedType.BStr)] get; }
    }
}
