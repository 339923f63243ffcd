/*
 * This is a modal password prompt. OK accepts the typed password only if
 * PasswordRequirementsHelper approves it, then returns it in Tag with DialogResult.Yes. A rejected
 * password shows the requirements text and leaves the dialog open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using evdeza.company.outlook.addin.BusinessObjects.Helpers;
using evdeza.company.outlook.addin.Utils;

namespace evdeza.company.outlook.addin.Presentation.WinFormContainers
{
    public class AskForPasswordBeforeSendingContainerForm : Form
    {
        private readonly TextBox passwordTextBox = new TextBox { Name = "passwordTextBox", UseSystemPasswordChar = true, Location = new Point(12, 32), Width = 260 };

        public AskForPasswordBeforeSendingContainerForm()
        {
            Text = "Mail Encryption";
            ClientSize = new Size(284, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            // OK has no DialogResult of its own, so the form closes only when the handler sets
            // one.
            var okButton = new Button { Name = "okButton", Text = "OK", Location = new Point(116, 65) };
            // Cancel, and Escape through CancelButton, answer No rather than Cancel, so callers
            // test for Yes or No.
            var cancelButton = new Button { Name = "cancelButton", Text = "Cancel", Location = new Point(197, 65), DialogResult = DialogResult.No };
            okButton.Click += OkButton_Click;
            Controls.Add(new Label { Text = "Password for the attachments:", Location = new Point(12, 10), AutoSize = true });
            Controls.AddRange(new Control[] { passwordTextBox, okButton, cancelButton });
            AcceptButton = okButton;
            CancelButton = cancelButton;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            if (PasswordRequirementsHelper.PasswordMeetsRequirements(passwordTextBox.Text))
            {
                // Callers read the password from Tag once ShowDialog returns Yes.
                Tag = passwordTextBox.Text;
                DialogResult = DialogResult.Yes;
            }
            else
            {
                Util.DisplayWarning(null, PasswordRequirementsHelper.GetPasswordRequirementsFormattedText());
            }
        }
    }
}
