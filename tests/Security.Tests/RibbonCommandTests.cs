using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using evdeza.company.outlook.addin;
using evdeza.company.outlook.addin.BusinessObjects.Helpers;
using evdeza.company.outlook.addin.DataAccess;
using evdeza.company.outlook.addin.DataAccess.Repositories;
using evdeza.company.outlook.addin.ui;
using evdeza.company.outlook.addin.Utils;
using Xunit;

namespace Security.Tests
{
    /// <summary>The ribbon's buttons, clicked in the stand-in Outlook, and the dialogs they open.</summary>
    public class RibbonCommandTests : MailTest
    {
        [Fact]
        public void EncryptAndSendMakesADefaultPasswordAndEncryptsTheMailOnce()
        {
            RegistryUtility.SetEncryptAutomatically(true);
            Compose();

            // No default password is stored beforehand, so the click must create one; it is read
            // back afterwards and must meet the requirements.
            Host.Click("EvdezaCompanyCryptCommand");

            var password = RegistryUtility.GetDefaultPassword();
            Assert.True(PasswordRequirementsHelper.PasswordMeetsRequirements(password), password);
            var sent = Host.LastSent;
            // Both attachments must end up inside a single PDF; on failure the message shows the
            // text of every dialog that opened.
            Assert.True(SentFiles(sent).SequenceEqual(new[] { "EnevdezaFiles.pdf" }), Dialogs.All);
            Assert.Equal("offer.pdf,notes.txt", EmbeddedFileNames(OpenPdf(Sent(sent, "EnevdezaFiles.pdf"), password)));
            // Splitting the body on the footer leaves exactly one piece after it only when the
            // footer appears once, so encrypting the mail twice would fail here.
            Assert.Single(Body(sent).Split(new[] { Footer }, StringSplitOptions.None).Skip(1));
        }

        private static int ImageWidth(string controlId)
        {
            // Asks the add-in's ribbon object for the image directly, with the control's Id,
            // instead of going through the host.
            var image = (Bitmap)OutlookApplication.GetApplication().RibbonUI.OnGetRibbonControlImage(new OutlookStub.RibbonControl { Id = controlId });
            return image.Width;
        }

        [Fact]
        public void AttachmentOptionsWriteTheMailsPropertiesAndRefuseAWeakPassword()
        {
            Set("pwd-requirements-enabled", true);
            var mail = Compose();
            const string id = "EvdezaEmailAttachmentSettingsCommand";
            // The image is compared only by width, before the options are saved and again once
            // they are.
            Assert.Equal(36, ImageWidth(id));
            Dialogs.Answer = form =>
            {
                if (!(form is AttachmentSettingsDlg))
                    return false;
                Dialogs.Find<CheckBox>(form, "encryptCheckBox").Checked = true;
                Dialogs.Find<RadioButton>(form, "ownPasswordRadioButton").Checked = true;
                // The first OK with "short" is expected to be refused while the dialog stays open,
                // since the second password is typed into the same form; the refusal message lands
                // in Dialogs.All.
                Dialogs.Find<TextBox>(form, "passwordTextBox").Text = "short";
                Dialogs.Click(form, "okButton");
                Dialogs.Find<TextBox>(form, "passwordTextBox").Text = "Asked123";
                // Returns true because this click is expected to close the form itself.
                return Dialogs.Click(form, "okButton");
            };

            Host.Click(id);

            bool exists = false;
            // The exists flag is reused for each read, so only its value after the last boolean
            // read is asserted.
            Assert.True(OutlookUserProperties.GetBoolUserProperty(mail, "EvdezaCompanyEncryptAttachments", ref exists));
            Assert.False(OutlookUserProperties.GetBoolUserProperty(mail, "UseDefaultPassword", ref exists));
            Assert.True(exists);
            Assert.Equal("Asked123", OutlookUserProperties.GetStringUserProperty(mail, "EvdezaCompanyEncryptPassword", ref exists));
            Assert.Contains("Password requirements:", Dialogs.All);
            // Saving the options must invalidate the ribbon's controls exactly once.
            Assert.Equal(1, Host.Ribbon.ControlsInvalidated);
            Assert.Equal(34, ImageWidth(id));
        }

        [Fact]
        public void PreferencesWriteTheSettingsAndTheRecipientTableAndMoveItsFolder()
        {
            var folder = Path.Combine(Temp, "mappings");
            // The count is taken before the click so an increase can be shown without knowing how
            // many invalidations loading caused.
            int invalidated = Host.Ribbon.Invalidated;
            Dialogs.Answer = form =>
            {
                if (!(form is EncryptPreferencesDlg))
                    return false;
                Dialogs.Find<TextBox>(form, "defaultPasswordTextBox").Text = "Pref1!";
                Dialogs.Find<CheckBox>(form, "encryptAutomaticallyCheckBox").Checked = true;
                Dialogs.Find<RadioButton>(form, "oneZipRadioButton").Checked = true;
                Dialogs.Find<RadioButton>(form, "coverLastRadioButton").Checked = true;
                Dialogs.Find<TextBox>(form, "footerTextTextBox").Text = "My footer";
                Dialogs.Find<ComboBox>(form, "languageComboBox").SelectedItem = "de";
                Dialogs.Find<TextBox>(form, "mappingsFolderTextBox").Text = folder;
                // The two values fill the address and password columns of a new row.
                Dialogs.Find<DataGridView>(form, "mappingsDataGridView").Rows.Add("bob@example.com", "Bob1!");
                return Dialogs.Click(form, "okButton");
            };

            Host.Click("EvdezaEmailPreferencesCommand");

            Assert.Equal("Pref1!", RegistryUtility.GetDefaultPassword());
            Assert.True(RegistryUtility.GetEncryptAutomatically());
            Assert.True(RegistryUtility.GetEncryptAttachmentsIntoOneZip());
            Assert.False(RegistryUtility.GetEncryptAttachmentsWithoutContainer());
            Assert.True(RegistryUtility.GetIncludeCoverAsLastPage());
            Assert.False(RegistryUtility.GetDoNotIncludeCover());
            Assert.Equal("My footer", DefaultTextsHelper.Instance.DefaultEmailFooterText);
            Assert.True(Host.Ribbon.Invalidated > invalidated);
            Assert.Equal("de", LanguageHelper.Instance.GetCurrentUILanguage().TwoLetterISOLanguageName);
            // The database must move into the chosen folder together with the CSV file checked
            // below.
            Assert.Equal(Path.Combine(folder, "Database.sqlite"), SQLiteDbContext.GetDatabaseFilePath());
            Assert.Equal("bob@example.com=Bob1!", new EmailPasswordMappingRepository().GetAll().Select(m => m.Email + "=" + m.Password).Single());
            Assert.Contains("bob@example.com,Bob1!", System.IO.File.ReadAllText(Path.Combine(folder, "EmailToPasswordMappingsCsvFile.csv")));
            Assert.Equal(Path.Combine(folder, "EmailToPasswordMappingsCsvFile.csv"), EmailToPasswordMappingsHelper.Instance.EmailToPasswordMappingsCsvFileName);

            // A second pass clears the grid; saving must then remove the row from both the
            // database and the CSV file.
            Dialogs.Answer = form =>
            {
                if (!(form is EncryptPreferencesDlg))
                    return false;
                Dialogs.Find<DataGridView>(form, "mappingsDataGridView").Rows.Clear();
                return Dialogs.Click(form, "okButton");
            };

            Host.Click("EvdezaEmailPreferencesCommand");

            Assert.Empty(new EmailPasswordMappingRepository().GetAll());
            Assert.DoesNotContain("bob@example.com", System.IO.File.ReadAllText(Path.Combine(folder, "EmailToPasswordMappingsCsvFile.csv")));
        }

        [Fact]
        public void RegisteringAKeyThatTheServerRefusesSaysSoAndMakesTheLicenceInvalid()
        {
            // The help dialog is kept so the message that opens after it can read its status
            // label.
            Form help = null;
            string status = null;
            Dialogs.Answer = form =>
            {
                if (form is HelpDlg)
                {
                    help = form;
                    Dialogs.Find<TextBox>(form, "emailTextBox").Text = "me@example.com";
                    Dialogs.Find<TextBox>(form, "keyTextBox").Text = "KEY-1";
                    // Registering sends the email and key; whatever form opens next is taken to be
                    // the result message.
                    return Dialogs.Click(form, "registerButton");
                }
                status = Dialogs.Find<Label>(help, "statusLabel").Text;
                // Closing the help dialog is posted to its own thread, and returning false lets
                // the message itself be closed too.
                help.BeginInvoke((Action)help.Close);
                return false;
            };

            Host.Click("EvdezaEmailHelpCommand");

            // The refused key must be reported in a message, shown in the status label and stored
            // with the email, and the invalid licence must disable the encrypt command.
            Assert.Contains("The licence could not be confirmed: Invalid", Dialogs.All);
            Assert.Equal("Invalid", status);
            Assert.Equal(LicenseStatus.Invalid, LicenseHelper.Instance.LicenseStatus);
            Assert.Equal("me@example.com", LicenseHelper.Instance.Email);
            Assert.Equal("KEY-1", LicenseHelper.Instance.LicenseKey);
            Assert.False(Host.Enabled("EvdezaCompanyCryptCommand"));
        }
    }
}
