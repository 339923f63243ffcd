/*
 * Outlook loads this class as a COM add-in. The connection callbacks pass the host application
 * object to the OutlookApplication singleton and later call its Done. The ribbon callbacks fetch
 * that singleton on each call and forward to its RibbonUI, except the group label and visibility
 * callbacks, which answer from resources or a constant.
 */
using System;
using System.Runtime.InteropServices;

using evdeza.company.outlook.addin.Utils;

namespace evdeza.company.outlook.addin
{
	/// <summary>
	/// AutoDispatch exposes the public methods through IDispatch, which is how Office calls ribbon
	/// callbacks by name, so renaming a public method changes what the ribbon can call.
	/// </summary>
	[ComVisible(true)]
	[Guid("85E24EE1-339C-4B82-82A7-5057E3504BEB")]
	[ProgId("evdeza.company.outlook.addin.Connect")]
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	public class Connect : _IDTExtensibility2, IRibbonExtensibility
	{
		public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
		{
			OutlookApplication.GetApplication().Initialize(application);
		}

		public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
		{
			OutlookApplication.GetApplication().Done();
		}

		public void OnAddInsUpdate(ref Array custom)
		{
		}

		public void OnStartupComplete(ref Array custom)
		{
		}

		public void OnBeginShutdown(ref Array custom)
		{
			// OnDisconnection also calls Done, so one session can reach Done from both callbacks.
			OutlookApplication.GetApplication().Done();
		}

		public string GetCustomUI(string RibbonID)
		{
			return OutlookRibbonUI.GetContent(RibbonID);
		}

		public void OnRibbonLoad(IRibbonUI ribbonUI)
		{
			OutlookApplication.GetApplication().InitRibbon(ribbonUI);
		}

		public void OnRibbonControlClicked(IRibbonControl control)
		{
			OutlookApplication.GetApplication().RibbonUI.OnRibbonControlClicked(control);
		}

		public string OnGetRibbonControlLabel(IRibbonControl control)
		{
			return OutlookApplication.GetApplication().RibbonUI.OnGetRibbonControlLabel(control);
		}

		public bool OnRibbonControlEnabled(IRibbonControl control)
		{
			return OutlookApplication.GetApplication().RibbonUI.OnRibbonControlEnabled(control);
		}

		public object OnGetRibbonControlImage(IRibbonControl control)
		{
			var bitmap = OutlookApplication.GetApplication().RibbonUI.OnGetRibbonControlImage(control);
			// A null bitmap means the control has no image and goes back as null. Otherwise the
			// Bitmap is turned into a picture object through CustomAxHost's GetPictureDisp,
			// because Office takes a picture object rather than a Bitmap.
			return bitmap == null ? null : new Util.CustomAxHost().GetPictureDisp(bitmap);
		}

		public string OnGetGroupEvdezaCompanySendLabel(IRibbonControl control)
		{
			return Properties.Resources.Ribbon_GroupSend_Label;
		}

		public string OnGetEvdezaCompanyManageGroupLabel(IRibbonControl control)
		{
			return Properties.Resources.Ribbon_ManageGroup_Label;
		}

		public string OnGetEvdezaCompanyEvdezaEmailGroupLabel(IRibbonControl control)
		{
			return Properties.Resources.Ribbon_EvdezaEmailGroup_Label;
		}

		public bool OnGetGroupEvdezaCompanySendVisible(IRibbonControl control)
		{
			// The send group is shown whatever control asks.
			return true;
		}
	}
}
