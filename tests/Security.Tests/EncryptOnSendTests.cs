/*
 * Drives the add-in's send handling through the stub Outlook host: a test sets registry options,
 * composes a mail, calls Host.Send and then checks what the host wrote to its sent folder, such as
 * file names, zip or PDF content opened with the expected password, and the body with its footer.
 * Dialogs records the texts the add-in shows, and Dialogs.Answer lets a test inspect or answer
 * each form as it opens. The constructor switches on automatic encryption with the default
 * password "Default1!", so tests start from that unless they change or delete it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using evdeza.company.outlook.addin.BusinessObjects;
using evdeza.company.outlook.addin.BusinessObjects.Helpers;
using evdeza.company.outlook.addin.DataAccess.Repositories;
using evdeza.company.outlook.addin.Presentation.WinFormContainers;
using evdeza.company.outlook.addin.ui;
using evdeza.company.outlook.addin.Utils;
using Xunit;

namespace Security.Tests
{
    /// <summary>Outlook's ItemSend encrypts the attachments when the mail is to be encrypted.</summary>
    public class EncryptOnSendTests : MailTest
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so these two settings are applied again
        /// before every test.
        /// </summary>
        public EncryptOnSendTests()
        {
            RegistryUtility.SetEncryptAutomatically(true);
            RegistryUtility.SetDefaultPassword("Default1!");
        }

        [Fact]
        public void OneZipReplacesTheAttachmentsAndTheFooterFollows()
        {
            RegistryUtility.SetEncryptAttachmentsIntoOneZip(true);
            // Makes the add-in show CurrentPasswordDlg with the password used, which the Answer
            // callback below inspects.
            RegistryUtility.SetShowPasswordAfterEmailSend(true);
            string shown = null;
            Compose();

            bool fits = false;
            // For CurrentPasswordDlg the callback records whether its one label ends inside the
            // client area, so the text is not cut off, and the password shown; it returns false
            // for every form.
            Dialogs.Answer = form =>
            {
                if (form is CurrentPasswordDlg)
                {
                    fits = form.Controls.OfType<Label>().Single().Right <= form.ClientSize.Width;
                    shown = Dialogs.Find<TextBox>(form, "passwordTextBox").Text;
                }
                return false;
            };
            {
                var sent = Host.Send();

                Assert.Equal(new[] { "EnevdezaFiles.zip" }, SentFiles(sent));
                // A wrong password reads nothing (null), so the zip is encrypted, while
                // "Default1!" opens notes.txt.
                Assert.Null(ZipEntryText(Sent(sent, "EnevdezaFiles.zip"), "wrong", "notes.txt"));
                Assert.Equal("notes.txt,offer.pdf:2", ZipEntryText(Sent(sent, "EnevdezaFiles.zip"), "Default1!", "notes.txt"));
                Assert.EndsWith(Footer, Body(sent).TrimEnd());
                // The password dialog can open after Send has returned, so the test waits until
                // the callback has seen it before checking the password.
                WaitFor(() => shown != null);
                Assert.Equal("Default1!", shown);
                Assert.True(fits);
            }
        }

        /// <summary>
        /// Page widths are whole points joined with commas: without a cover the container has one
        /// page, "first" puts a 612-wide page before it and "last" puts it after.
        /// </summary>
        [Theory]
        [InlineData("none", "595,")]
        [InlineData("first", "612,595,")]
        [InlineData("last", "595,612,")]
        public void OnePdfContainerHoldsTheAttachmentsTheBodyAndTheCover(string cover, string pageWidths)
        {
            RegistryUtility.SetEncryptAttachmentsIntoOnePdf(true);
            RegistryUtility.SetEncryptEmailBodyAsPdf(true);
            // Exactly one of the three cover settings is true in each case.
            RegistryUtility.SetDoNotIncludeCover(cover == "none");
            RegistryUtility.SetIncludeCoverAsFirstPage(cover == "first");
            RegistryUtility.SetIncludeCoverAsLastPage(cover == "last");
            Compose();

            var sent = Host.Send();

            Assert.True(SentFiles(sent).SequenceEqual(new[] { "EnevdezaFiles.pdf" }), Dialogs.All);
            var container = OpenPdf(Sent(sent, "EnevdezaFiles.pdf"), "Default1!");
            // The cast truncates each width to whole points before it is compared.
            Assert.Equal(pageWidths, string.Concat(container.Pages.Cast<PdfSharp.Pdf.PdfPage>().Select(p => (int)p.Width.Point + ",")));
            Assert.Contains("offer.pdf", EmbeddedFileNames(container));
            Assert.Contains("notes.txt", EmbeddedFileNames(container));
            var body = Body(sent);
            Assert.DoesNotContain("The offer body.", body);
            // The host writes a Subject and BodyFormat header, then a blank line, so the part
            // after the first "\n\n" is the mail body itself, which must now begin with the
            // default body text.
            Assert.StartsWith(DefaultTextsHelper.Instance.DefaultEvdezaEmailBodyText, body.Split(new[] { "\n\n" }, 2, System.StringSplitOptions.None)[1]);
            Assert.Contains(DefaultTextsHelper.Instance.DefaultContainerPdfText, body);
            Assert.EndsWith(Footer, body.TrimEnd());
        }

        [Fact]
        public void EachAttachmentIsEncryptedOnItsOwnAndOfficeFilesNeedOfficeAutomation()
        {
            RegistryUtility.SetEncryptAttachmentsWithoutContainer(true);
            // A two-byte .docx sits next to the PDF; only the PDF can be encrypted in this run.
            Compose("bob@example.com", PdfFile(), File("letter.docx", new byte[] { 80, 75 }));

            var dialogs = Dialogs;
            {
                var sent = Host.Send();

                Assert.Equal(new[] { "letter.docx", "offer.pdf" }, SentFiles(sent));
                Assert.Equal(1, OpenPdf(Sent(sent, "offer.pdf"), "Default1!").PageCount);
                // The .docx is sent byte for byte as it was, a dialog reports the activation
                // error, and the footer is still added.
                Assert.Equal(new byte[] { 80, 75 }, System.IO.File.ReadAllBytes(Sent(sent, "letter.docx")));
                Assert.Contains("Unmanaged activation is not supported", dialogs.All);
                Assert.EndsWith(Footer, Body(sent).TrimEnd());
            }
        }

        [Fact]
        public void APdfThatAlreadyHasAPasswordIsSentAsItIs()
        {
            RegistryUtility.SetEncryptAttachmentsWithoutContainer(true);
            var document = new PdfSharp.Pdf.PdfDocument();
            document.AddPage();
            // Saving with a user password leaves the PDF already encrypted with "Other1!".
            document.SecuritySettings.UserPassword = "Other1!";
            var path = System.IO.Path.Combine(Temp, "locked.pdf");
            document.Save(path);
            Compose("bob@example.com", path);

            var sent = Host.Send();

            // The sent file still opens with "Other1!" rather than the default password, and no
            // dialog appears.
            Assert.Equal(1, OpenPdf(Sent(sent, "locked.pdf"), "Other1!").PageCount);
            Assert.Empty(Dialogs.Texts);
        }

        [Fact]
        public void ADamagedPdfIsReportedAndNotCountedAsEncrypted()
        {
            RegistryUtility.SetEncryptAttachmentsWithoutContainer(true);
            var path = PdfFile();
            // Code page 28591 maps each byte to one character and back, so replacing text keeps
            // every other byte intact while breaking the PDF's trailer keyword.
            var latin1 = System.Text.Encoding.GetEncoding(28591);
            System.IO.File.WriteAllText(path, System.IO.File.ReadAllText(path, latin1).Replace("trailer", "trailor"), latin1);
            Compose("bob@example.com", path);

            var sent = Host.Send();

            Assert.Contains("The file may be corrupted.", Dialogs.All);
            // Without the footer the damaged PDF has not been counted as encrypted.
            Assert.DoesNotContain(Footer, Body(sent));
        }

        [Fact]
        public void WhenThePdfContainerCannotBeMadeTheMailKeepsItsBody()
        {
            RegistryUtility.SetEncryptAttachmentsIntoOnePdf(true);
            RegistryUtility.SetEncryptEmailBodyAsPdf(true);
            RegistryUtility.SetIncludeCoverAsFirstPage(true);
            // The container template beside the add-in assembly is moved away so the PDF container
            // cannot be built; the finally block moves it back so later tests find it.
            var template = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(CryptEmailAttachments).Assembly.Location), "Templates", "combined-template-en.pdf");
            System.IO.File.Move(template, template + ".away");
            try
            {
                Compose();

                var sent = Host.Send();

                Assert.NotEmpty(Dialogs.Texts);
                Assert.Contains("The offer body.", Body(sent));
            }
            finally
            {
                System.IO.File.Move(template + ".away", template);
            }
        }

        /// <summary>
        /// Sends the mail open in the host, expects one zip and returns the first candidate
        /// password that opens offer.pdf inside it, or null if none does.
        /// </summary>
        private string ZipPassword(OutlookStub.MailItem mail)
        {
            var sent = Host.Send();
            Assert.Equal(new[] { "EnevdezaFiles.zip" }, SentFiles(sent));
            return new[] { "Own1!", "Addr1!", "Dom1!", "Default1!", "Asked123" }.FirstOrDefault(p => ZipEntryText(Sent(sent, "EnevdezaFiles.zip"), p, "offer.pdf") != null);
        }

        [Fact]
        public void ThePasswordIsTheMailsThenTheRecipientsThenTheDefault()
        {
            RegistryUtility.SetEncryptAttachmentsIntoOneZip(true);
            Assert.NotNull(Host.Addin);
            new EmailPasswordMappingRepository().Insert(new List<EmailPasswordMapping>
            {
                new EmailPasswordMapping { Email = "bob@example.com", Password = "Addr1!" },
                new EmailPasswordMapping { Email = "@example.com", Password = "Dom1!" },
            });

            var own = Compose();
            // The user property is set after composing and before sending, as the add-in reads it
            // at send time.
            evdeza.company.outlook.addin.OutlookUserProperties.PutStringUserProperty(own, "EvdezaCompanyEncryptPassword", "Own1!");
            Assert.Equal("Own1!", ZipPassword(own));
            Assert.Equal("Addr1!", ZipPassword(Compose("Bob@Example.com")));
            Assert.Equal("Dom1!", ZipPassword(Compose("eve@example.com")));
            Assert.Equal("Default1!", ZipPassword(Compose("eve@example.org")));
        }

        [Fact]
        public void WithoutAnyPasswordItIsAskedForOrTheUserIsWarned()
        {
            RegistryUtility.SetEncryptAttachmentsIntoOneZip(true);
            // Deleting DefaultPassword leaves no password from any source, so the add-in must ask
            // or warn.
            Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Key, true).DeleteValue("DefaultPassword");
            RegistryUtility.SetAskForPasswordBeforeEmailSend(true);
            // With password requirements on, "short" is refused and the requirements text is shown
            // before "Asked123" is accepted.
            Set("pwd-requirements-enabled", true);
            bool cancel = false;
            var dialogs = Dialogs;
            // The callback answers only the password form: while cancel is set it presses Cancel,
            // otherwise it tries "short", then "Asked123".
            Dialogs.Answer = form =>
            {
                if (!(form is AskForPasswordBeforeSendingContainerForm))
                    return false;
                if (cancel)
                    return Dialogs.Click(form, "cancelButton");
                Dialogs.Find<TextBox>(form, "passwordTextBox").Text = "short";
                Dialogs.Click(form, "okButton");
                Dialogs.Find<TextBox>(form, "passwordTextBox").Text = "Asked123";
                return Dialogs.Click(form, "okButton");
            };
            {
                evdeza.company.outlook.addin.OutlookUserProperties.PutBoolUserProperty(Compose(), "EvdezaCompanyEncryptAttachments", true);
                Assert.Equal("Asked123", ZipPassword(null));
                Assert.Contains("Password requirements:", dialogs.All);

                // After Cancel the mail is still sent, with both attachments unchanged instead of
                // zipped.
                cancel = true;
                evdeza.company.outlook.addin.OutlookUserProperties.PutBoolUserProperty(Compose(), "EvdezaCompanyEncryptAttachments", true);
                Assert.Equal(new[] { "notes.txt", "offer.pdf" }, SentFiles(Host.Send()));

                // With asking off and no password anywhere, the attachments go out unchanged and
                // the user gets a warning.
                RegistryUtility.SetAskForPasswordBeforeEmailSend(false);
                evdeza.company.outlook.addin.OutlookUserProperties.PutBoolUserProperty(Compose(), "EvdezaCompanyEncryptAttachments", true);
                Assert.Equal(new[] { "notes.txt", "offer.pdf" }, SentFiles(Host.Send()));
                Assert.Contains("You need to set the evdeza password to crypt.", dialogs.All);
            }
        }

        [Fact]
        public void WhileTheLicenceIsNotValidTheUnregisteredFooterIsAdded()
        {
            RegistryUtility.SetEncryptAttachmentsIntoOneZip(true);
            Compose();
            // The status is set after composing so that it is Expired when ItemSend runs.
            LicenseHelper.Instance.LicenseStatus = LicenseStatus.Expired;

            var dialogs = Dialogs;
            {
                var body = Body(Host.Send());

                Assert.Contains("Expired trial period", dialogs.All);
                // The unregistered notice follows the normal footer after a CRLF and ends the
                // body.
                Assert.EndsWith(Footer + "\r\nEncrypted with an unregistered copy of Mail Encryption: https://vendor.example/#register-outlook.php", body);
            }
        }

        [Fact]
        public void AnHtmlMailKeepsItsFormatAndGetsTheFooterBeforeTheEndOfItsBody()
        {
            RegistryUtility.SetEncryptAttachmentsIntoOneZip(true);
            // Passing HTML makes the host set BodyFormat to 2 and keep the HTML body, which the
            // send must preserve.
            Host.Compose(new[] { "bob@example.com" }, "Offer", null, new[] { PdfFile() }, "<html><body><p>The offer.</p></body></html>");

            var body = Body(Host.Send());

            Assert.StartsWith("Subject: Offer\nBodyFormat: 2\n", body);
            // The footer goes after two line breaks inside the body element, right before the
            // closing tags.
            Assert.EndsWith("<p>The offer.</p><br><br>" + DefaultTextsHelper.Instance.DefaultEmailFooterTextHTML + "</body></html>", body);
        }

        [Fact]
        public void WithoutEncryptionTheUserIsAskedBeforeAnEncryptableAttachmentIsSent()
        {
            RegistryUtility.SetEncryptAutomatically(false);
            RegistryUtility.SetAskForPasswordBeforeEmailSend(true);
            var answer = DialogResult.No;

            // Only the "Send it without encryption?" message is answered, with the current value
            // of answer; No cancels the send, so the host returns null.
            Dialogs.Answer = form => Dialogs.IsMessage(form, "Send it without encryption?") && Dialogs.Result(form, answer);
            {
                Compose();
                Assert.Null(Host.Send());

                // With Yes the mail goes out with both attachments unencrypted.
                answer = DialogResult.Yes;
                Assert.Equal(new[] { "notes.txt", "offer.pdf" }, SentFiles(Host.Send()));
                Assert.Equal(2, Dialogs.Texts.Count);
            }
        }
    }
}
