/*
 * Opens the attachment settings dialog from a ribbon button and picks the button image from the
 * stored encryption setting. Closing the dialog with OK invalidates this control, so the ribbon
 * asks for its image again.
 */
using System.Drawing;
using System.Windows.Forms;
using evdeza.company.outlook.addin.ui;
using evdeza.company.outlook.addin.Utils;

namespace evdeza.company.outlook.addin.RibbonActions
{
    public class AddinAttachmentSettingsCommand : BaseRibbonAction
    {
        static string ActionId = "EvdezaEmailAttachmentSettingsCommand";

        public AddinAttachmentSettingsCommand()
            :  base(ActionId)
        {
        }

        public override void OnAction(IRibbonControl control)
        {
            // The using block disposes the dialog however it closes. The null-conditional chain
            // skips the refresh when no application or ribbon object is available.
            using (AttachmentSettingsDlg pdlg = new AttachmentSettingsDlg())
                if (pdlg.ShowDialog() == DialogResult.OK)
                    OutlookApplication.GetApplication()?.RibbonUI?.NativeRibbonUIObject?.InvalidateControl(ActionId);
        }

        public override string GetLabel(IRibbonControl control)
        {
            return Properties.Resources.Ribbon_AttachmentSettingsCommand_Label;
        }

        public override Bitmap GetImage(IRibbonControl control)
        {
            if(RegistryUtility.IsCryptAttachments())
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
