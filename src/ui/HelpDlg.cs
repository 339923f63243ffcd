/*
 * Builds a fixed-size help and registration dialog entirely in code, showing a version line from
 * AssemblyHelper, a link that opens the brand's more-information address, and e-mail and licence
 * key fields prefilled from the shared LicenseHelper instance. Pressing Register copies the typed
 * e-mail and key into LicenseHelper and then awaits its validity check for them. The returned
 * status replaces the status text, followed by either a thank-you message or a warning. A failure
 * to open the link is reported through ErrorHandler instead of leaving the click handler.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using evdeza.company.outlook.addin.BusinessObjects.Helpers;
using evdeza.company.outlook.addin.Utils;

namespace evdeza.company.outlook.addin.ui
{
    public class HelpDlg : Form
    {
        /// <summary>
        /// These three controls are fields because RegisterButton_Click reads or updates them
        /// later, while the rest stay locals of the constructor; with the client area 384 wide, x
        /// 100 plus width 272 ends at 372, leaving the same 12-pixel margin as the labels on the
        /// left.
        /// </summary>
        private readonly TextBox emailTextBox = new TextBox { Name = "emailTextBox", Location = new Point(100, 70), Width = 272 };
        private readonly TextBox keyTextBox = new TextBox { Name = "keyTextBox", Location = new Point(100, 98), Width = 272 };
        private readonly Label statusLabel = new Label { Name = "statusLabel", Location = new Point(100, 128), AutoSize = true };

        public HelpDlg()
        {
            Text = "Help and Register";
            ClientSize = new Size(384, 190);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            var versionLabel = new Label { Name = "versionLabel", Location = new Point(12, 12), AutoSize = true,
                Text = "Version " + new AssemblyHelper(typeof(HelpDlg).Assembly).EntryAssemblyAttribute("Version") };
            var moreInfoLinkLabel = new LinkLabel { Name = "moreInfoLinkLabel", Text = "More information", Location = new Point(12, 38), AutoSize = true };
            moreInfoLinkLabel.LinkClicked += MoreInfoLinkLabel_LinkClicked;
            var registerButton = new Button { Name = "registerButton", Text = "Register", Location = new Point(216, 155) };
            registerButton.Click += RegisterButton_Click;
            // DialogResult.Cancel lets this button close the dialog when it is shown modally, so
            // it needs no Click handler.
            var closeButton = new Button { Name = "closeButton", Text = "Close", Location = new Point(297, 155), DialogResult = DialogResult.Cancel };
            Controls.Add(new Label { Text = "E-mail:", Location = new Point(12, 73), AutoSize = true });
            Controls.Add(new Label { Text = "Licence key:", Location = new Point(12, 101), AutoSize = true });
            Controls.Add(new Label { Text = "Status:", Location = new Point(12, 128), AutoSize = true });
            Controls.AddRange(new Control[] { versionLabel, moreInfoLinkLabel, emailTextBox, keyTextBox, statusLabel, registerButton, closeButton });
            // Enter triggers Register and Escape triggers Close.
            AcceptButton = registerButton;
            CancelButton = closeButton;

            // The status shows the enum member's name through ToString, so it reads the same as
            // the status set after a check.
            emailTextBox.Text = LicenseHelper.Instance.Email;
            keyTextBox.Text = LicenseHelper.Instance.LicenseKey;
            statusLabel.Text = LicenseHelper.Instance.LicenseStatus.ToString();
        }

        private void MoreInfoLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(BrandHelper.Instance.BrandMoreInfoUrl);
            }
            catch (Exception ex)
            {
                ErrorHandler.ShowError(ex);
            }
        }

        /// <summary>
        /// The handler is async void so the form stays responsive during the check, and the code
        /// after the await resumes on the UI thread, where setting statusLabel is allowed.
        /// </summary>
        private async void RegisterButton_Click(object sender, EventArgs e)
        {
            string email = emailTextBox.Text, key = keyTextBox.Text;
            // The e-mail and key are stored before the check, so they are kept whatever status
            // comes back.
            LicenseHelper.Instance.Email = email;
            LicenseHelper.Instance.LicenseKey = key;
            var result = await LicenseHelper.Instance.CheckForLicenseValidity(email, key);
            statusLabel.Text = result.Result.ToString();
            // Only Active counts as registered; any other status goes to the warning, and the
            // server's message is added on a new line only when it is non-empty.
            if (result.Result == LicenseStatus.Active)
                MessageBox.Show("Thank you for registering.", "Mail Encryption");
            else
                Util.DisplayWarning(null, "The licence could not be confirmed: " + result.Result
                    + (string.IsNullOrEmpty(result.Message) ? "" : Environment.NewLine + result.Message));
        }
    }
}
