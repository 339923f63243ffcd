using System.Drawing;
using evdeza.company.outlook.addin.actions;
using evdeza.company.outlook.addin.bo;
using evdeza.company.outlook.addin.shared;
using System.Diagnostics;

namespace evdeza.company.outlook.addin.actions
{
    public class AddinAboutCommand : BaseAction
    {
        static string ActionId = "EvdezaCompanyAboutCommand";
        
        public AddinAboutCommand()
            :  base(ActionId)
        {
        }

        public override void OnAction(IRibbonControl control)
        {
            Process.Start("https://vendor.example/#help-outlook.php");
        }

        public override Bitmap GetImage(IRibbonControl control)
        {
            return global::evdeza.company.outlook.addin.Properties.Resources.AboutButtonImage;
        }

        public override bool Enabled(IRibbonControl control)
        {
            return true;
        }
    }
}
