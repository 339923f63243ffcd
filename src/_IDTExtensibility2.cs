/*
 * Imports the add-in extensibility interface through which the host connects and disconnects an
 * add-in, along with the enums giving the reason. The host calls OnConnection first with its
 * application object and the add-in instance, then OnStartupComplete once startup ends,
 * OnBeginShutdown before closing, and OnDisconnection last.
 */
using System;
using System.Runtime.InteropServices;

namespace evdeza.company.outlook.addin
{
    [ComImport]
    [Guid("B65AD801-ABAF-11D0-BB8B-00A0C90F2744")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IDTExtensibility2
    {

        void OnConnection([In][MarshalAs(UnmanagedType.IDispatch)] object application, [In] ext_ConnectMode connectMode, [In][MarshalAs(UnmanagedType.IDispatch)] object addInInst, [In][MarshalAs(UnmanagedType.SafeArray)] ref Array custom);

        void OnDisconnection([In] ext_DisconnectMode disconnectMode, [In][MarshalAs(UnmanagedType.SafeArray)] ref Array custom);

        void OnAddInsUpdate([In][MarshalAs(UnmanagedType.SafeArray)] ref Array custom);

        void OnStartupComplete([In][MarshalAs(UnmanagedType.SafeArray)] ref Array custom);

        void OnBeginShutdown([In][MarshalAs(UnmanagedType.SafeArray)] ref Array custom);
    }

    /// <summary>
    /// Values run from zero in declaration order; the host passes one of them to OnConnection.
    /// </summary>
    public enum ext_ConnectMode : uint
    {
        ext_cm_AfterStartup,

        ext_cm_Startup,

        ext_cm_External,

        ext_cm_CommandLine,

        ext_cm_Solution,

        ext_cm_UISetup
    }

    /// <summary>
    /// The host passes one of these values to OnDisconnection.
    /// </summary>
    public enum ext_DisconnectMode : uint
    {
        ext_dm_HostShutdown,

        ext_dm_UserClosed,

        ext_dm_UISetupComplete,

        ext_dm_SolutionClosed
    }
}
