/*
 * Global preferences dialog laid out as a two-column table of labels and controls. The constructor
 * builds the layout first and only then loads values from the registry, the text and language
 * helpers, the mapping CSV path and the mapping repository. The order matters because radio
 * buttons exclude each other only once they sit in their group panels. OK writes every setting
 * back, moves the mapping files if the folder changed, and replaces all stored mappings with the
 * grid rows. An exception is shown and leaves the dialog open, keeping any settings already
 * written.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using evdeza.company.outlook.addin.BusinessObjects;
using evdeza.company.outlook.addin.BusinessObjects.Helpers;
using evdeza.company.outlook.addin.DataAccess;
using evdeza.company.outlook.addin.DataAccess.Repositories;
using evdeza.company.outlook.addin.Utils;

namespace evdeza.company.outlook.addin.ui
{
    public class EncryptPreferencesDlg : Form
    {
        /// <summary>
        /// With two columns, each AddRow call fills one row, so the order of AddRow calls is the
        /// on-screen order.
        /// </summary>
        private readonly TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
        private readonly TextBox defaultPasswordTextBox = new TextBox { Name = "defaultPasswordTextBox", Width = 300 };
        private readonly CheckBox encryptAutomaticallyCheckBox = new CheckBox { Name = "encryptAutomaticallyCheckBox", Text = "Encrypt attachments automatically", AutoSize = true };
        private readonly CheckBox askForPasswordCheckBox = new CheckBox { Name = "askForPasswordCheckBox", Text = "Ask for a password before sending", AutoSize = true };
        private readonly CheckBox showPasswordAfterSendCheckBox = new CheckBox { Name = "showPasswordAfterSendCheckBox", Text = "Show the password after sending", AutoSize = true };
        /// <summary>
        /// These three share one Group panel and so exclude each other. The cover buttons sit in
        /// another panel, so the two choices are independent.
        /// </summary>
        private readonly RadioButton eachAttachmentRadioButton = new RadioButton { Name = "eachAttachmentRadioButton", Text = "Each attachment", AutoSize = true };
        private readonly RadioButton oneZipRadioButton = new RadioButton { Name = "oneZipRadioButton", Text = "One ZIP", AutoSize = true };
        private readonly RadioButton onePdfRadioButton = new RadioButton { Name = "onePdfRadioButton", Text = "One PDF", AutoSize = true };
        private readonly CheckBox bodyAsPdfCheckBox = new CheckBox { Name = "bodyAsPdfCheckBox", Text = "Add the mail body as PDF", AutoSize = true };
        private readonly RadioButton noCoverRadioButton = new RadioButton { Name = "noCoverRadioButton", Text = "None", AutoSize = true };
        private readonly RadioButton coverFirstRadioButton = new RadioButton { Name = "coverFirstRadioButton", Text = "First page", AutoSize = true };
        private readonly RadioButton coverLastRadioButton = new RadioButton { Name = "coverLastRadioButton", Text = "Last page", AutoSize = true };
        private readonly TextBox bodyTextTextBox = new TextBox { Name = "bodyTextTextBox", Multiline = true, ScrollBars = ScrollBars.Vertical, Size = new Size(300, 60) };
        private readonly TextBox footerTextTextBox = new TextBox { Name = "footerTextTextBox", Multiline = true, ScrollBars = ScrollBars.Vertical, Size = new Size(300, 60) };
        private readonly TextBox containerPdfTextTextBox = new TextBox { Name = "containerPdfTextTextBox", Multiline = true, ScrollBars = ScrollBars.Vertical, Size = new Size(300, 60) };
        private readonly ComboBox languageComboBox = new ComboBox { Name = "languageComboBox", DropDownStyle = ComboBoxStyle.DropDownList };
        private readonly TextBox mappingsFolderTextBox = new TextBox { Name = "mappingsFolderTextBox", Width = 300 };
        private readonly DataGridView mappingsDataGridView = new DataGridView { Name = "mappingsDataGridView", Size = new Size(300, 120), AllowUserToAddRows = true, AllowUserToDeleteRows = true };
        /// <summary>
        /// Captured at load; OK compares against them to act only when the language or folder
        /// really changed.
        /// </summary>
        private readonly string language;
        private readonly string mappingsFolder;

        public EncryptPreferencesDlg()
        {
            Text = "Preferences";
            ClientSize = new Size(460, 640);
            StartPosition = FormStartPosition.CenterScreen;
            var okButton = new Button { Name = "okButton", Text = "OK" };
            var cancelButton = new Button { Name = "cancelButton", Text = "Cancel", DialogResult = DialogResult.Cancel };
            okButton.Click += OkButton_Click;
            // Only these three codes can be chosen. A current language outside them leaves nothing
            // selected, and OK then keeps the language.
            languageComboBox.Items.AddRange(new object[] { "en", "de", "fr" });
            mappingsDataGridView.Columns.Add("Email", "Email");
            mappingsDataGridView.Columns.Add("Password", "Password");

            AddRow("Default password:", defaultPasswordTextBox);
            AddRow("", encryptAutomaticallyCheckBox);
            AddRow("", askForPasswordCheckBox);
            AddRow("", showPasswordAfterSendCheckBox);
            AddRow("Attachments:", Group(eachAttachmentRadioButton, oneZipRadioButton, onePdfRadioButton));
            AddRow("", bodyAsPdfCheckBox);
            AddRow("Cover page:", Group(noCoverRadioButton, coverFirstRadioButton, coverLastRadioButton));
            AddRow("Mail body text:", bodyTextTextBox);
            AddRow("Footer text:", footerTextTextBox);
            AddRow("Container PDF text:", containerPdfTextTextBox);
            AddRow("Language:", languageComboBox);
            AddRow("Mappings folder:", mappingsFolderTextBox);
            AddRow("Recipient passwords:", mappingsDataGridView);
            AddRow("", Group(okButton, cancelButton));
            Controls.Add(table);
            AcceptButton = okButton;
            CancelButton = cancelButton;

            defaultPasswordTextBox.Text = RegistryUtility.GetDefaultPassword();
            encryptAutomaticallyCheckBox.Checked = RegistryUtility.GetEncryptAutomatically();
            askForPasswordCheckBox.Checked = RegistryUtility.GetAskForPasswordBeforeEmailSend();
            showPasswordAfterSendCheckBox.Checked = RegistryUtility.GetShowPasswordAfterEmailSend();
            eachAttachmentRadioButton.Checked = true; // the default, unless a container is set below
            // A radio set later wins: with zip and PDF both stored true, checking PDF last
            // unchecks zip, giving One PDF. With both false, Each attachment stays checked.
            oneZipRadioButton.Checked = RegistryUtility.GetEncryptAttachmentsIntoOneZip();
            onePdfRadioButton.Checked = RegistryUtility.GetEncryptAttachmentsIntoOnePdf();
            bodyAsPdfCheckBox.Checked = RegistryUtility.GetEncryptEmailBodyAsPdf();
            noCoverRadioButton.Checked = true; // the default, unless a cover page is set below
            // Same rule as the container radios: with both stored true, Last page ends up checked.
            coverFirstRadioButton.Checked = RegistryUtility.GetIncludeCoverAsFirstPage();
            coverLastRadioButton.Checked = RegistryUtility.GetIncludeCoverAsLastPage();
            bodyTextTextBox.Text = DefaultTextsHelper.Instance.DefaultEvdezaEmailBodyText;
            footerTextTextBox.Text = DefaultTextsHelper.Instance.DefaultEmailFooterText;
            containerPdfTextTextBox.Text = DefaultTextsHelper.Instance.DefaultContainerPdfText;
            // Only the two-letter code is kept, so a culture such as de-DE matches the de item.
            language = LanguageHelper.Instance.GetCurrentUILanguage().TwoLetterISOLanguageName;
            languageComboBox.SelectedItem = language;
            // The folder shown, and compared on OK, is the directory that holds the mapping CSV
            // file.
            mappingsFolder = Path.GetDirectoryName(EmailToPasswordMappingsHelper.Instance.EmailToPasswordMappingsCsvFileName);
            mappingsFolderTextBox.Text = mappingsFolder;
            foreach (var mapping in new EmailPasswordMappingRepository().GetAll())
                mappingsDataGridView.Rows.Add(mapping.Email, mapping.Password);
        }

        /// <summary>
        /// Each call adds a label, then the control. An empty label still fills the first column,
        /// so the control lands in the second.
        /// </summary>
        private void AddRow(string label, Control control)
        {
            table.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
            table.Controls.Add(control);
        }

        /// <summary>
        /// Wraps the controls in a new auto-sized flow panel, which also makes any radio buttons
        /// passed in one exclusive group.
        /// </summary>
        private static Control Group(params Control[] controls)
        {
            var panel = new FlowLayoutPanel { AutoSize = true };
            panel.Controls.AddRange(controls);
            return panel;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Each radio button is saved as its own flag; since one per group is always
                // checked, exactly one stored flag per group is true.
                RegistryUtility.SetDefaultPassword(defaultPasswordTextBox.Text);
                RegistryUtility.SetEncryptAutomatically(encryptAutomaticallyCheckBox.Checked);
                RegistryUtility.SetAskForPasswordBeforeEmailSend(askForPasswordCheckBox.Checked);
                RegistryUtility.SetShowPasswordAfterEmailSend(showPasswordAfterSendCheckBox.Checked);
                RegistryUtility.SetEncryptAttachmentsWithoutContainer(eachAttachmentRadioButton.Checked);
                RegistryUtility.SetEncryptAttachmentsIntoOneZip(oneZipRadioButton.Checked);
                RegistryUtility.SetEncryptAttachmentsIntoOnePdf(onePdfRadioButton.Checked);
                RegistryUtility.SetEncryptEmailBodyAsPdf(bodyAsPdfCheckBox.Checked);
                RegistryUtility.SetDoNotIncludeCover(noCoverRadioButton.Checked);
                RegistryUtility.SetIncludeCoverAsFirstPage(coverFirstRadioButton.Checked);
                RegistryUtility.SetIncludeCoverAsLastPage(coverLastRadioButton.Checked);
                DefaultTextsHelper.Instance.DefaultEvdezaEmailBodyText = bodyTextTextBox.Text;
                DefaultTextsHelper.Instance.DefaultEmailFooterText = footerTextTextBox.Text;
                DefaultTextsHelper.Instance.DefaultContainerPdfText = containerPdfTextTextBox.Text;
                var newLanguage = languageComboBox.SelectedItem as string;
                // The language is set only on a real change, so pressing OK without changing it
                // does not reapply the same language.
                if (newLanguage != null && newLanguage != language)
                    LanguageHelper.Instance.SetCurrentUILanguage(newLanguage);

                // The comparison uses the trimmed text. The CSV and the database, as
                // Database.sqlite, move before the registry records the folder, so if a move
                // throws, the registry keeps the old folder.
                var folder = mappingsFolderTextBox.Text.Trim();
                if (folder != mappingsFolder)
                {
                    EmailToPasswordMappingsHelper.Instance.MoveEmailToPasswordMappingsCSVFile(folder);
                    SQLiteDbContext.MoveDatabase(Path.Combine(folder, "Database.sqlite"));
                    RegistryUtility.SetEmailToPasswordMappingsPath(folder);
                }

                // Commits a cell still being edited, so its value is included in the rows read
                // below.
                mappingsDataGridView.EndEdit();
                // Convert.ToString turns empty cells into empty strings. A row is dropped only
                // when both cells are empty, so a row holding just a password is kept with an
                // empty email.
                var rows = mappingsDataGridView.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
                    .Select(r => new EmailPasswordMapping { Email = Convert.ToString(r.Cells[0].Value), Password = Convert.ToString(r.Cells[1].Value) })
                    .Where(m => m.Email != "" || m.Password != "").ToList();
                var repository = new EmailPasswordMappingRepository();
                // Stored mappings are replaced wholesale: all are deleted, the grid rows are
                // inserted, and the CSV file is rewritten from the same list.
                repository.DeleteAll();
                repository.Insert(rows);
                EmailToPasswordMappingsHelper.Instance.SaveEmailToPasswordMappingsToCsvFile(
                    rows.Select(m => new EmailToPasswordMapping { Email = m.Email, Password = m.Password }).ToList());
                // Reached only when every step succeeded; an exception skips it, so the dialog
                // stays open after the error is shown.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                ErrorHandler.ShowError(ex);
            }
        }
    }
}
