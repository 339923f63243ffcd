/*
 * Imports Outlook's application event interface as an IDispatch-only COM interface, so events
 * arrive by the dispatch IDs listed rather than by method order. ItemSend passes the outgoing item
 * as a dispatch object and passes Cancel by reference, which lets a sink stop the send. The
 * ItemSend and NewMailEx delegate types mirror these two signatures.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace evdeza.company.outlook.addin
{
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("0006302C-0000-0000-C000-000000000046")]
    public interface IApplicationEvents_11
    {
        [DispId(61442)]
        void ItemSend([In][MarshalAs(UnmanagedType.IDispatch)] object Item, [In][Out] ref bool Cancel);

        [DispId(61443)]
        void NewMail();

        [DispId(61444)]
        void Reminder([In][MarshalAs(UnmanagedType.IDispatch)] object Item);

        [DispId(61445)]
        void OptionsPagesAdd([In][MarshalAs(UnmanagedType.Interface)] object Pages);

        [DispId(61446)]
        void Startup();

        [DispId(61447)]
        void Quit();

        [DispId(64106)]
        void AdvancedSearchComplete([In][MarshalAs(UnmanagedType.Interface)] object SearchObject);

        [DispId(64107)]
        void AdvancedSearchStopped([In][MarshalAs(UnmanagedType.Interface)] object SearchObject);

        [DispId(64144)]
        void MAPILogonComplete();

        /// <summary>
        /// NewMailEx delivers the entry IDs of the new items as a single BSTR.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
        [DispId(64181)]
        void NewMailEx([In][MarshalAs(UnmanagedType.BStr)] string EntryIDCollection);
    }
}
