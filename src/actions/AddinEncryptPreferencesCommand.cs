using System.Drawing;
using evdeza.company.outlook.addin.actions;
using evdeza.company.outlook.addin.ui;

namespace evdeza.company.outlook.addin.actions
{
    public class AddinEncryptPreferencesCommand : BaseAction
    {
        static string ActionId = "EvdezaCompanyEncryptPreferencesCommand";
        
        public AddinEncryptPreferencesCommand()
            :  base(ActionId)
        {
        }

        public override void OnAction(IRibbonControl control)
        {
            EncryptPreferencesDlg pdlg = new EncryptPreferencesDlg();
            pdlg.ShowDialog();
        }

        public override Bitmap GetImage(IRibbonControl control)
        {
            return global::evdeza.company.outlook.addin.Properties.Resources.EncryptPreferencesImage;
        }

        public override bool Enabled(IRibbonControl control)
        {
            return true;
        }
    }
}
