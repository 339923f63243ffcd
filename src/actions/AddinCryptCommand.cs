using System;
using System.Drawing;
using System.Windows.Forms;
using evdeza.company.outlook.addin.actions;
using evdeza.company.outlook.addin.bo;
using evdeza.company.outlook.addin.shared;
using evdeza.company.outlook.addin.ui;
using System.Threading;

namespace evdeza.company.outlook.addin.actions
{
    public class AddinCryptCommand : BaseAction
    {
        static string ActionId = "EvdezaCompanyCryptCommand";
        static readonly String CryptId = "crypt";
        static readonly String NoCryptId = "nocrypt";

        public AddinCryptCommand()
            : base(ActionId)
        {
        }

        public override void OnAction(IRibbonControl control, String selectedId)
        {
            object inspector = BindingHelper.GetProperty(OutlookApplication.GetApplication().NativeOutlookApplicationObject, "ActiveInspector");
            object item = BindingHelper.GetProperty(inspector, "CurrentItem");
            if (item == null)
            {
                item = BindingHelper.GetProperty(OutlookHelper.GetInstance().GetActiveExplorer(OutlookApplication.GetApplication().NativeOutlookApplicationObject), "ActiveInlineResponse");
            }

            UserProperties.PutBoolUserProperty(item, "EvdezaCompanyEncryptAttachments", selectedId == CryptId);
        }

        public override void OnAction(IRibbonControl control, String selectedId, int selectedIndex)
        {
            object inspector = BindingHelper.GetProperty(OutlookApplication.GetApplication().NativeOutlookApplicationObject, "ActiveInspector");
            object item = BindingHelper.GetProperty(inspector, "CurrentItem");
            if (item == null)
            {
                item = BindingHelper.GetProperty(OutlookHelper.GetInstance().GetActiveExplorer(OutlookApplication.GetApplication().NativeOutlookApplicationObject), "ActiveInlineResponse");
            }

            UserProperties.PutBoolUserProperty(item, "EvdezaCompanyEncryptAttachments", selectedId == CryptId);
        }

        public override void OnAction(IRibbonControl control, bool pressed)
        {
            object inspector = BindingHelper.GetProperty(OutlookApplication.GetApplication().NativeOutlookApplicationObject, "ActiveInspector");
            object item = BindingHelper.GetProperty(inspector, "CurrentItem");
            if (item == null)
            {
                item = BindingHelper.GetProperty(OutlookHelper.GetInstance().GetActiveExplorer(OutlookApplication.GetApplication().NativeOutlookApplicationObject), "ActiveInlineResponse");
            }

            CryptEmailAttachments enCrypter = new CryptEmailAttachments();
            enCrypter.Run(item, pressed);
        }

        public override Bitmap GetImage(IRibbonControl control)
        {
            return global::evdeza.company.outlook.addin.Properties.Resources.CryptButtonImage;
        }

        public override String GetSelectedItemID(IRibbonControl control)
        {
            return Preferences.IsCryptAttachments() ? CryptId : NoCryptId;
        }

        public override bool Enabled(IRibbonControl control)
        {
            return Preferences.IsAddInRegistred() || Preferences.IsTrialPeriod();
        }

        public override void OnItemSend(object Item, ref bool Cancel)
        {
            if (Preferences.IsCryptAttachments())
            {
                bool Enabled = true;

                if (!this.Enabled(null))
                {
                    Enabled = false;
                    MessageBox.Show("Expired trial period. Please register evdeza-email (.com)");
                }

                try
                {
                    BindingHelper.InvokeMethod(Item, "Save");
                }
                catch (Exception x)
                {
                    ErrorHandler.ShowError(x);
                }

                using (CryptEmailAttachments enCrypter = new CryptEmailAttachments())
                {
                    enCrypter.Run(Item, Enabled);

                    if (Preferences.GetShowPasswordAfterEmailSend(false))
                    {
                        bool decryptionFailes = false;
                        string pw = RegistryProperties.GetStringRegistryProperty(Item, "EvdezaCompanyEncryptPassword", ref decryptionFailes);

                        ShowCurrentPasswordDlgAsync(pw);
                    }

                    RegistryProperties.CleanupAllProprtyRegistryEntries();
                }
            }
            else if (Preferences.GetAskForPasswordBeforeEmailSend(false) && Utilities.IsEmailContainCryptableAttachements(Item))
            {
                DialogResult dr = MessageBox.Show(Properties.Resources.SendWithoutEncryption, "", MessageBoxButtons.YesNo);
                if (DialogResult.Yes == dr)
                {
                }
                else if (DialogResult.No == dr)
                {
                    Cancel = true;
                }
            }

            var app = OutlookApplication.GetApplication();
            app?.RibbonUI?.NativeRibbonUIObject?.Invalidate();
        }

        public void ShowCurrentPasswordDlgAsync(String password)
        {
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
