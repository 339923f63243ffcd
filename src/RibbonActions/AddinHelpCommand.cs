/*
 * Ribbon action for the help button. A click opens HelpDlg modally, the label and image come from
 * resources, and the button is always enabled.
 */
using System.Drawing;
using evdeza.company.outlook.addin.ui;

namespace evdeza.company.outlook.addin.RibbonActions
{
    public class AddinHelpCommand : BaseRibbonAction
    {
        /// <summary>
        /// RibbonActionFactory finds actions by the clicked control's Id, so this string must equal
        /// that control's id.
        /// </summary>
        static string ActionId = "EvdezaEmailHelpCommand";
        
        public AddinHelpCommand()
            :  base(ActionId)
        {
        }

        public override void OnAction(IRibbonControl control)
        {
            HelpDlg dlg = new HelpDlg();
            dlg.ShowDialog();
        }

        public override string GetLabel(IRibbonControl control)
        {
            return Properties.Resources.Ribbon_HelpCommand_Label;
        }

        public override Bitmap GetImage(IRibbonControl control)
        {
            // Each call builds a new Bitmap from the embedded resource stream.
            return global::evdeza.company.outlook.addin.Properties.Resources.AboutButtonImage;
        }

        public override bool Enabled(IRibbonControl control)
        {
            return true;
        }
    }
}
