using System;
using System.IO;
using System.Linq;
using evdeza.company.outlook.addin.BusinessObjects.Helpers;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace Security.Tests
{
    /// <summary>Mails with a PDF and a text attachment, and what the sent copy holds.</summary>
    public abstract class MailTest : AddinTest
    {
        /// <summary>
        /// Saves a blank one-page PDF as offer.pdf in this test's Temp folder; each call overwrites
        /// the same path.
        /// </summary>
        protected string PdfFile()
        {
            var document = new PdfDocument();
            document.AddPage();
            var path = Path.Combine(Temp, "offer.pdf");
            document.Save(path);
            return path;
        }

        protected OutlookStub.MailItem Compose(string to = "bob@example.com", params string[] files)
        {
            // Giving any file replaces both defaults. Because files is a params array after an
            // optional address, a caller that passes files must name the recipient first.
            return Host.Compose(new[] { to }, "Offer", "The offer body.", files.Length > 0 ? files : new[] { PdfFile(), File("notes.txt", new byte[] { 65, 66 }) });
        }

        protected static string Sent(string folder, string name)
        {
            // A null folder means nothing was sent, so the test fails here rather than with an
            // exception from Path.Combine.
            Assert.NotNull(folder);
            return Path.Combine(folder, name);
        }

        protected static string Body(string folder)
        {
            return System.IO.File.ReadAllText(Sent(folder, "body.txt"));
        }

        protected static string[] SentFiles(string folder)
        {
            // Keeps only file names, leaves out the body text, and sorts them so the result can be
            // compared with a fixed array.
            return Directory.GetFiles(folder).Select(Path.GetFileName).Where(n => n != "body.txt").OrderBy(n => n).ToArray();
        }

        /// <summary>Opens a PDF with its password after checking that another password is refused.</summary>
        protected static PdfDocument OpenPdf(string path, string password)
        {
            // Opening with another password must throw first, so a PDF written with no password at
            // all fails this check.
            Assert.ThrowsAny<Exception>(() => PdfReader.Open(path, "wrong", PdfDocumentOpenMode.Import));
            return PdfReader.Open(path, password, PdfDocumentOpenMode.Import);
        }

        protected static string EmbeddedFileNames(PdfDocument document)
        {
            // Walks the catalog's /Names, then /EmbeddedFiles, then its /Names array, which holds
            // names alternating with references to file specifications.
            var names = document.Internals.Catalog.Elements.GetDictionary("/Names").Elements.GetDictionary("/EmbeddedFiles").Elements.GetArray("/Names");
            // Only the references are kept and each one's /F name is read, giving for example
            // "offer.pdf,notes.txt" in the order they are stored.
            return string.Join(",", names.Elements.OfType<PdfSharp.Pdf.Advanced.PdfReference>().Select(r => ((PdfDictionary)r.Value).Elements.GetString("/F")));
        }

        /// <summary>The entries' names and the length of one entry, extracted with the password; null when it is refused.</summary>
        protected static string ZipEntryText(string path, string password, string entry)
        {
            using (var zip = Ionic.Zip.ZipFile.Read(path))
            {
                var content = new MemoryStream();
                // On failure the message lists the entry names that are there.
                Assert.True(zip.ContainsEntry(entry), string.Join(",", zip.EntryFileNames));
                Assert.Equal(Ionic.Zip.EncryptionAlgorithm.WinZipAes256, zip[entry].Encryption);
                // A wrong password returns null; any other extraction error fails the test.
                try { zip[entry].ExtractWithPassword(content, password); }
                catch (Ionic.Zip.BadPasswordException) { return null; }
                // For a zip holding offer.pdf and the two-byte notes.txt, extracting notes.txt
                // gives "notes.txt,offer.pdf:2".
                return string.Join(",", zip.EntryFileNames.OrderBy(n => n)) + ":" + content.Length;
            }
        }

        /// <summary>
        /// Read on every use, so it follows a footer changed during the test.
        /// </summary>
        protected static string Footer => DefaultTextsHelper.Instance.DefaultEmailFooterText;
    }
}
