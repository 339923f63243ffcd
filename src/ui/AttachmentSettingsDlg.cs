/*
 * Per-mail attachment options dialog. The constructor takes the Outlook item current at that
 * moment and fills the form from the registry and from that item's user properties. OK checks an
 * own password against the requirements, then writes the choices back onto that same item and
 * closes. The item is captured once, so a later change of current item does not affect an open
 * dialog.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using evdeza.company.outlook.addin.BusinessObjects.Helpers;
using evdeza.company.outlook.addin.Utils;

namespace evdeza.company.outlook.addin.ui
{
    public class AttachmentSettingsDlg : Form
    {
        private readonly object item;
        private readonly CheckBox encryptCheckBox = new CheckBox { Name = "encryptCheckBox", Text = "Encrypt the attachments of this mail", Location = new Point(12, 12), AutoSize = true };
        private readonly RadioButton useDefaultPasswordRadioButton = new RadioButton { Name = "useDefaultPasswordRadioButton", Text = "Use the default password", Location = new Point(12, 40), AutoSize = true };
        private readonly RadioButton ownPasswordRadioButton = new RadioButton { Name = "ownPasswordRadioButton", Text = "Use this password:", Location = new Point(12, 66), AutoSize = true };
        private readonly TextBox passwordTextBox = new TextBox { Name = "passwordTextBox", Location = new Point(30, 90), Width = 242 };

        public AttachmentSettingsDlg()
        {
            item = OutlookHelper.GetInstance().GetCurrentItem(OutlookApplication.GetApplication().NativeOutlookApplicationObject);

            Text = "Attachment Options";
            ClientSize = new Size(284, 155);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            var okButton = new Button { Name = "okButton", Text = "OK", Location = new Point(116, 122) };
            var cancelButton = new Button { Name = "cancelButton", Text = "Cancel", Location = new Point(197, 122), DialogResult = DialogResult.Cancel };
            okButton.Click += OkButton_Click;
            Controls.AddRange(new Control[] { encryptCheckBox, useDefaultPasswordRadioButton, ownPasswordRadioButton, passwordTextBox, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;

            bool exists = false;
            // The checkbox starts from the registry-wide setting, while OK stores its state on the
            // item as the encrypt-attachments user property.
            encryptCheckBox.Checked = RegistryUtility.IsCryptAttachments();
            bool useDefault = OutlookUserProperties.GetBoolUserProperty(item, "UseDefaultPassword", ref exists);
            useDefaultPasswordRadioButton.Checked = useDefault;
            // The two radio buttons are always set opposite, so exactly one starts checked
            // whatever the stored value.
            ownPasswordRadioButton.Checked = !useDefault;
            passwordTextBox.Text = OutlookUserProperties.GetStringUserProperty(item, "EvdezaCompanyEncryptPassword", ref exists);
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            string pw = passwordTextBox.Text;
            bool own = ownPasswordRadioButton.Checked;
            // Only an own password is validated. With the default chosen, the text box content is
            // not used.
            if (own && !PasswordRequirementsHelper.PasswordMeetsRequirements(pw))
            {
                Util.DisplayWarning(null, PasswordRequirementsHelper.GetPasswordRequirementsFormattedText());
                return;
            }
            OutlookUserProperties.PutBoolUserProperty(item, "EvdezaCompanyEncryptAttachments", encryptCheckBox.Checked);
            OutlookUserProperties.PutBoolUserProperty(item, "UseDefaultPassword", !own);
            // The password property is written only for an own password, so choosing the default
            // leaves any earlier stored password on the item.
            if (own)
                OutlookUserProperties.PutStringUserProperty(item, "EvdezaCompanyEncryptPassword", pw);
            // Setting DialogResult closes the modal dialog, while the return above keeps it open
            // after a warning.
            DialogResult = DialogResult.OK;
        }
    }
}
