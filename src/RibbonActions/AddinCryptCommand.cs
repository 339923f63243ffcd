/*
 * Handles the encryption ribbon control for the open mail item, and the send event. Each click
 * handler first fetches the current item, then either writes per-item user properties or runs
 * CryptEmailAttachments on it, disposing the encrypter afterwards. OnItemSend encrypts when the
 * registry setting is on. Otherwise it may ask the user whether to send unencrypted. Afterwards
 * the whole ribbon is invalidated so every control re-reads its state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using evdeza.company.outlook.addin.BusinessObjects;
using evdeza.company.outlook.addin.BusinessObjects.Helpers;
using evdeza.company.outlook.addin.ui;
using evdeza.company.outlook.addin.Utils;
using System.Threading;

namespace evdeza.company.outlook.addin.RibbonActions
{
    public class AddinCryptCommand : BaseRibbonAction
    {
        static string ActionId = "EvdezaCompanyCryptCommand";
        /// <summary>
        /// These are the ids of the drop-down choices. Only CryptId maps to true in the selection
        /// handlers, and GetSelectedItemID returns one of the two.
        /// </summary>
        static readonly String CryptId = "crypt";
        static readonly String NoCryptId = "nocrypt";

        public AddinCryptCommand()
            : base(ActionId)
        {
        }

        /// <summary>
        /// Asks OutlookHelper for the current item on every call, so the handlers keep no item
        /// between calls.
        /// </summary>
        private static object GetCurrentItem()
        {
            return OutlookHelper.GetInstance().GetCurrentItem(OutlookApplication.GetApplication().NativeOutlookApplicationObject);
        }

        /// <summary>
        /// Encrypt and Send: the mail is encrypted with the default password and sent; the
        /// UseDefaultEncrypt property keeps the send handler from encrypting it again.
        /// </summary>
        public override void OnAction(IRibbonControl control)
        {
            object item = GetCurrentItem();

            // The password and flag are written to the item before Run. Send is invoked only when
            // Run returns true.
            CopyDefaultPassword(item);
            OutlookUserProperties.PutBoolUserProperty(item, "UseDefaultEncrypt", true);

            using (CryptEmailAttachments enCrypter = new CryptEmailAttachments())
            {
                if (enCrypter.Run(item, true))
                {
                    BindingUtil.InvokeMethod(item, "Send");
                }
            }
        }

        /// <summary>
        /// Makes sure a default password exists (a generated one is saved where none is set) and
        /// copies it to the mail.
        /// </summary>
        private void CopyDefaultPassword(object item)
        {
            string password = RegistryUtility.GetDefaultPassword();
            // Null and empty both count as unset, so an empty stored password is replaced by a
            // generated one and saved for later calls.
            if (string.IsNullOrEmpty(password))
            {
                password = PasswordRequirementsHelper.Generate();
                RegistryUtility.SetDefaultPassword(password);
            }

            OutlookUserProperties.PutStringUserProperty(item, "EvdezaCompanyEncryptPassword", password);
        }

        /// <summary>
        /// Stores true only when the chosen id is exactly "crypt"; "nocrypt", any other id or null
        /// stores false. The indexed overload below ignores the index and does the same.
        /// </summary>
        public override void OnAction(IRibbonControl control, String selectedId)
        {
            OutlookUserProperties.PutBoolUserProperty(GetCurrentItem(), "EvdezaCompanyEncryptAttachments", selectedId == CryptId);
        }

        public override void OnAction(IRibbonControl control, String selectedId, int selectedIndex)
        {
            OutlookUserProperties.PutBoolUserProperty(GetCurrentItem(), "EvdezaCompanyEncryptAttachments", selectedId == CryptId);
        }

        public override void OnAction(IRibbonControl control, bool pressed)
        {
            using (CryptEmailAttachments enCrypter = new CryptEmailAttachments())
            {
                enCrypter.Run(GetCurrentItem(), pressed);
            }
        }

        public override string GetLabel(IRibbonControl control)
        {
            return Properties.Resources.Ribbon_CryptCommand_Label;
        }

        public override Bitmap GetImage(IRibbonControl control)
        {
            return global::evdeza.company.outlook.addin.Properties.Resources.CryptButtonImage;
        }

        /// <summary>
        /// Reflects the global registry setting, not the per-item property written by the selection
        /// handlers.
        /// </summary>
        public override String GetSelectedItemID(IRibbonControl control)
        {
            return RegistryUtility.IsCryptAttachments() ? CryptId : NoCryptId;
        }

        public override bool Enabled(IRibbonControl control)
        {
            return LicenseHelper.Instance.IsLicenseValid;
        }

        public override void OnItemSend(object Item, bool forceDefaultEncrypt, ref bool Cancel)
        {
            if (RegistryUtility.IsCryptAttachments())
            {
                if (!this.Enabled(null))
                {
                    MessageBox.Show("Expired trial period. Please register evdeza-email (.com)");
                }

                try
                {
                    // The item is saved before encryption. A failing save is reported to the user,
                    // and the method still continues to Run.
                    BindingUtil.InvokeMethod(Item, "Save");
                }
                catch (Exception x)
                {
                    ErrorHandler.ShowError(x);
                }

                using (CryptEmailAttachments enCrypter = new CryptEmailAttachments())
                {
                    enCrypter.Run(Item, forceDefaultEncrypt);

                    if (RegistryUtility.GetShowPasswordAfterEmailSend(false))
                    {
                        bool passwordExists = false;
                        string pw = OutlookUserProperties.GetStringUserProperty(Item, "EvdezaCompanyEncryptPassword", ref passwordExists);

                        // The dialog is shown on a separate thread, so the send handler does not
                        // wait for the user.
                        ShowCurrentPasswordDlgAsync(pw);
                    }
                }
            }
            else if (RegistryUtility.GetAskForPasswordBeforeEmailSend(false) && Util.IsEmailContainCryptableAttachements(Item))
            {
                DialogResult dr = MessageBox.Show(Properties.Resources.SendWithoutEncryption, "", MessageBoxButtons.YesNo);
                // Yes leaves Cancel unchanged, so the mail goes out unencrypted. No sets Cancel to
                // stop the send.
                if (DialogResult.Yes == dr)
                {
                }
                else if (DialogResult.No == dr)
                {
                    Cancel = true;
                }
            }

            // Runs on every path, including a cancelled send, so all ribbon controls re-query
            // their state.
            OutlookApplication.GetApplication()?.RibbonUI?.NativeRibbonUIObject?.Invalidate();
        }

        public void ShowCurrentPasswordDlgAsync(String password)
        {
            // IsBackground lets the process exit without waiting for this dialog. The password is
            // passed as the thread's start argument and turned back into a string with ToString.
            Thread t = new Thread(ShoCurrentPasswordDlg);
            t.IsBackground = true;
            t.Start(password);
        }

        public void ShoCurrentPasswordDlg(object password)
        {
            CurrentPasswordDlg dlg = new CurrentPasswordDlg(password.ToString());
            dlg.ShowDialog();
        }


    }
}
