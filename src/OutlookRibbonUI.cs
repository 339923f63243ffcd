/*
 * Supplies ribbon XML for Outlook windows and routes the ribbon's callbacks to a shared action
 * registry. GetContent returns markup for the compose window and the main explorer window. Its
 * attribute values, such as onAction and getLabel, name callbacks that Office invokes by name. The
 * constructor stores the IRibbonUI it is given and registers four command objects with the
 * RibbonActionFactory singleton. Each callback method then passes its IRibbonControl, plus any
 * extra arguments, straight to that singleton and returns its answer.
 */
using System.Drawing;
using System.Drawing.Imaging;

using Microsoft.Win32;

using evdeza.company.outlook.addin.Utils;
using evdeza.company.outlook.addin.RibbonActions;

namespace evdeza.company.outlook.addin
{
	internal sealed class OutlookRibbonUI
	{
		private const string MOMCompose = "Microsoft.Outlook.Mail.Compose";
		private const string MOExplorer = "Microsoft.Outlook.Explorer";

		public static string GetContent(string RibbonID)
		{
			string ribbonUI = string.Empty;

			// Compose markup adds a send group, placed before the built-in Send group, and an
			// attachment settings group to the new-message tab.
			if (RibbonID == MOMCompose)
			{
				ribbonUI = "<?xml version='1.0' encoding='utf-8' ?>" +
							"			<customUI onLoad='OnRibbonLoad' xmlns='http://schemas.microsoft.com/office/2006/01/customui'>" +
							"				<ribbon>" +
							"					<tabs>" +
							"                       <tab idMso='TabNewMailMessage'>" +
							"                           <group id='GroupEvdezaCompanySend' getVisible='OnGetGroupEvdezaCompanySendVisible' getLabel='OnGetGroupEvdezaCompanySendLabel' getImage='OnGetRibbonControlImage' insertBeforeMso='GroupSend'>" +
							"                               <button id='EvdezaCompanyCryptCommand' onAction='OnRibbonControlClicked' getLabel='OnGetRibbonControlLabel' getImage='OnGetRibbonControlImage' " +
							"                                       getEnabled='OnRibbonControlEnabled' supertip='Encrypt and Send' size='large'/>" +
							"                           </group>" +
							"                           <group id='EvdezaCompanyManageGroup' getLabel='OnGetEvdezaCompanyManageGroupLabel' getImage='OnGetRibbonControlImage'>" +
							"                               <button id='EvdezaEmailAttachmentSettingsCommand' onAction='OnRibbonControlClicked' getLabel='OnGetRibbonControlLabel' getImage='OnGetRibbonControlImage' " +
							"                                       getEnabled='OnRibbonControlEnabled' supertip='Show Attachment Options Dialog' size='large'/>" +
							"                           </group>" +
							"                       </tab>" +
							"					</tabs>" +
							"             </ribbon>" +
							"         </customUI>";
			}
			else if (RibbonID == MOExplorer)
			{
				// Explorer markup adds a preferences and help group to the Mail tab. Unless the
				// installed version is detected as Outlook 2010, it also repeats the send and
				// attachment groups on the Message tab of the compose tools contextual tab set.
				// The buttons there reuse the compose ids, so the same callbacks and registered
				// commands serve both windows.
				ribbonUI = "<?xml version='1.0' encoding='utf-8' ?>" +
							"			<customUI onLoad='OnRibbonLoad'  xmlns='http://schemas.microsoft.com/office/2006/01/customui'>" +
							"				<ribbon startFromScratch='false'>" +
							"				    <tabs>" +
							"                        <tab idMso='TabMail'>" +
							"                           <group id='EvdezaCompanyEvdezaEmail' getLabel='OnGetEvdezaCompanyEvdezaEmailGroupLabel'>" +
							"                               <button id='EvdezaEmailPreferencesCommand' onAction='OnRibbonControlClicked' getLabel='OnGetRibbonControlLabel' getImage='OnGetRibbonControlImage' " +
							"                                          getEnabled='OnRibbonControlEnabled' supertip='Show Addin Preferences Dialog' size='large'/>" +
							"                               <button id='EvdezaEmailHelpCommand' onAction='OnRibbonControlClicked' getLabel='OnGetRibbonControlLabel' getImage='OnGetRibbonControlImage' " +
							"                                   getEnabled='OnRibbonControlEnabled' supertip='Show Help And Register Evdeza Email Addin Dialog' size='large'/>" +
							"                           </group>" +
							"                       </tab>" +
							"                    </tabs>" +
							(RegistryUtility.GetInstalledOutlookVersion() == OutlookVersion.Outlook2010 ? string.Empty :
							"                    <contextualTabs>" +
							"                        <tabSet idMso='TabComposeTools'>" +
							"                            <tab idMso='TabMessage'>" +
							"                                <group id='GroupEvdezaCompanySend' getVisible='OnGetGroupEvdezaCompanySendVisible' getLabel='OnGetGroupEvdezaCompanySendLabel' getImage='OnGetRibbonControlImage' insertBeforeMso='GroupSend'>" +
							"                                    <button id='EvdezaCompanyCryptCommand' onAction='OnRibbonControlClicked' getLabel='OnGetRibbonControlLabel' getImage='OnGetRibbonControlImage' " +
							"                                            getEnabled='OnRibbonControlEnabled' supertip='Encrypt and Send' size='large'/>" +
							"                                </group>" +
							"                                <group id='EvdezaCompanyManageGroupInline' getLabel='OnGetEvdezaCompanyManageGroupLabel' getImage='OnGetRibbonControlImage'>" +
							"                                    <button id='EvdezaEmailAttachmentSettingsCommand' onAction='OnRibbonControlClicked' getLabel='OnGetRibbonControlLabel' getImage='OnGetRibbonControlImage' " +
							"                                            getEnabled='OnRibbonControlEnabled' supertip='Show Attachment Options Dialog' size='large'/>" +
							"                                </group>" +
							"                            </tab>" +
							"                        </tabSet>" +
							"                    </contextualTabs>") +
							"             </ribbon>" +
							"         </customUI>";
			}

			// Any other ribbon id gets an empty string, so that window receives no custom
			// controls.
			return ribbonUI;
		}

		/// <summary>
		/// Exposes the ribbon object given at construction, through which callers can ask Office to
		/// refresh control state such as labels or enabled flags.
		/// </summary>
		public IRibbonUI NativeRibbonUIObject
		{
			get
			{
				return _ribbonUI;
			}
		}
		private IRibbonUI _ribbonUI = null;

		/// <summary>
		/// Every callback below relies on these four registrations, so this object must be built
		/// before Office starts calling back.
		/// </summary>
		public OutlookRibbonUI(IRibbonUI ribbonUI)
		{
			_ribbonUI = ribbonUI;
			RibbonActionFactory.GetInstance().RegisterAction(new AddinCryptCommand());
			RibbonActionFactory.GetInstance().RegisterAction(new AddinAttachmentSettingsCommand());
			RibbonActionFactory.GetInstance().RegisterAction(new AddinHelpCommand());
			RibbonActionFactory.GetInstance().RegisterAction(new AddinPreferencesCommand());
		}

		/// <summary>
		/// onAction callback for each custom button in both markup documents.
		/// </summary>
		public void OnRibbonControlClicked(IRibbonControl control)
		{
			RibbonActionFactory.GetInstance().OnAction(control);
		}

		/// <summary>
		/// getLabel callback for each custom button.
		/// </summary>
		public string OnGetRibbonControlLabel(IRibbonControl control)
		{
			return RibbonActionFactory.GetInstance().GetLabel(control);
		}

		/// <summary>
		/// Serves as getImage for the buttons and also for the send and manage groups, so it
		/// receives group controls as well as buttons.
		/// </summary>
		public Bitmap OnGetRibbonControlImage(IRibbonControl control)
		{
			return RibbonActionFactory.GetInstance().GetImage(control);
		}

		/// <summary>
		/// getEnabled callback; a false result shows the button disabled.
		/// </summary>
		public bool OnRibbonControlEnabled(IRibbonControl control)
		{
			return RibbonActionFactory.GetInstance().Enabled(control);
		}

		/// <summary>
		/// Overload with the toggle button onAction signature, which carries the new pressed state.
		/// </summary>
		public void OnRibbonControlClicked(IRibbonControl control, bool pressed)
		{
			RibbonActionFactory.GetInstance().OnAction(control, pressed);
		}

		/// <summary>
		/// Overload with the drop-down or gallery onAction signature, which carries the chosen
		/// item's id and zero-based index.
		/// </summary>
		public void OnRibbonControlClicked(IRibbonControl control, string selectedId, int selectedIndex)
		{
			RibbonActionFactory.GetInstance().OnAction(control, selectedId, selectedIndex);
		}

		/// <summary>
		/// getPressed style callback that reports a toggle control's state.
		/// </summary>
		public bool OnRibbonControlPressed(IRibbonControl control)
		{
			return RibbonActionFactory.GetInstance().Pressed(control);
		}

		/// <summary>
		/// getItemImage style callback that returns the image for the item at index.
		/// </summary>
		public Bitmap OnGetRibbonItemImage(IRibbonControl control, int index)
		{
			return RibbonActionFactory.GetInstance().GetItemImage(control, index);
		}

		/// <summary>
		/// getSelectedItemID style callback that returns the selected item's id.
		/// </summary>
		public string OnGetRibbonSelectedItemID(IRibbonControl control)
		{
			return RibbonActionFactory.GetInstance().GetSelectedItemID(control);
		}
	}
}
