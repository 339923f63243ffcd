/*
 * Shows a password in a read-only text box, so it can be selected and copied but not edited.
 */
using System.Drawing;
using System.Windows.Forms;

namespace evdeza.company.outlook.addin.ui
{
    public class CurrentPasswordDlg : Form
    {
        public CurrentPasswordDlg(string password)
        {
            Text = "Mail Encryption";
            ClientSize = new Size(334, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            var okButton = new Button { Name = "okButton", Text = "OK", Location = new Point(247, 65), DialogResult = DialogResult.OK };
            Controls.Add(new Label { Text = "The attachments were encrypted with this password:", Location = new Point(12, 10), AutoSize = true });
            Controls.Add(new TextBox { Name = "passwordTextBox", Text = password, ReadOnly = true, Location = new Point(12, 32), Width = 310 });
            Controls.Add(okButton);
            AcceptButton = okButton;
            // OK is both the accept and the cancel button, so Enter, Escape and the button itself
            // all close the dialog with DialogResult.OK.
            CancelButton = okButton;
        }
    }
}
