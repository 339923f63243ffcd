/*
 * Ribbon action for the preferences button. A click shows EncryptPreferencesDlg modally and
 * disposes it once closed; the label and image come from resources, and the button is always
 * enabled.
 */
using System.Drawing;
using evdeza.company.outlook.addin.ui;

namespace evdeza.company.outlook.addin.RibbonActions
{
    public class AddinPreferencesCommand : BaseRibbonAction
    {
        /// <summary>
        /// Must equal the ribbon control's Id, the key RibbonActionFactory uses to find this
        /// action.
        /// </summary>
        static string ActionId = "EvdezaEmailPreferencesCommand";
        
        public AddinPreferencesCommand()
            :  base(ActionId)
        {
        }

        public override void OnAction(IRibbonControl control)
        {
            // ShowDialog returns only after the dialog closes, so the using block disposes it
            // whichever button ended it.
            using (EncryptPreferencesDlg pdlg = new EncryptPreferencesDlg())
                pdlg.ShowDialog();
        }

        public override string GetLabel(IRibbonControl control)
        {
            return Properties.Resources.Ribbon_PreferencesCommand_Label;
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
