using System.Drawing;
using evdeza.company.outlook.addin.actions;
using evdeza.company.outlook.addin.ui;
using evdeza.company.outlook.addin.shared;

namespace evdeza.company.outlook.addin.actions
{
    public class AddinAttachmentSettingsCommand : BaseAction
    {
        static string ActionId = "EvdezaEmailAttachmentSettingsCommand";

        public AddinAttachmentSettingsCommand()
            :  base(ActionId)
        {
        }

        public override void OnAction(IRibbonControl control)
        {
            AttachmentSettingsDlg pdlg = new AttachmentSettingsDlg();
            pdlg.ShowDialog();
        }

        public override Bitmap GetImage(IRibbonControl control)
        {
            if(Preferences.IsCryptAttachments())
                return global::evdeza.company.outlook.addin.Properties.Resources.CryptButtonImage2;
            else
                return global::evdeza.company.outlook.addin.Properties.Resources.UncryptButtonImage;
        }

        public override bool Enabled(IRibbonControl control)
        {
            return true;
        }
    }
}
