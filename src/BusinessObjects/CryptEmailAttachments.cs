/*
 * Encrypts an Outlook mail item's attachments, and optionally its body, with a password taken from
 * item properties, a mapping helper, the registry or a prompt. Run resolves the password and hands
 * off to CryptAttachments, which picks one of three modes: one AES zip of all attachments, one
 * password-protected PDF container that embeds them, or per-attachment encryption of Word, Excel,
 * PowerPoint and PDF files through COM automation and PdfSharp. Every intermediate file is written
 * under one lazily created session temp directory, which Dispose deletes recursively, so disposal
 * belongs after Run returns. Footer texts may then be appended and the body format normalized.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using evdeza.company.outlook.addin.BusinessObjects.Helpers;
using evdeza.company.outlook.addin.Presentation.WinFormContainers;
using evdeza.company.outlook.addin.Utils;
using Ionic.Zip;
using iTextSharp.text;
using iTextSharp.text.pdf;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Security;
using PdfDocument = PdfSharp.Pdf.PdfDocument;
using PdfPage = PdfSharp.Pdf.PdfPage;

namespace evdeza.company.outlook.addin.BusinessObjects
{
	/// <summary>
	/// Per-run state lives in three attachment lists, each created lazily on first use, and in the
	/// session temp directory path.
	/// </summary>
	public sealed class CryptEmailAttachments : IDisposable
	{
		/// <summary>
		/// Attachments encrypted on disk whose content could not be written back through the
		/// property accessor; CryptAttachments adds each file again at its recorded position and
		/// deletes the original after its per-attachment loop.
		/// </summary>
		private List<AttachmentInfo> _attachments;
		/// <summary>
		/// Saved image attachments collected by AddAttachmentImagesToPdf, each to become one page
		/// of a PdfSharp document.
		/// </summary>
		private List<AttachmentInfo> _imageAttachments;
		/// <summary>
		/// Every attachment saved to disk by SaveAttachmentsAsFiles for the zip or PDF container
		/// modes; DeleteAttachmentsFromEmail later removes each recorded original from the mail.
		/// </summary>
		private List<AttachmentInfo> _containerAttachments;

		/// <summary>
		/// Starts empty, so the first GetTempDirectory call finds no such directory and creates a
		/// random one under the system temp path.
		/// </summary>
		private string _tempDirectory = string.Empty;

		public CryptEmailAttachments()
		{
		}

		/// <summary>
		/// Recursively deletes the session directory with every file written during the run; the
		/// files passed to Attachments.Add live there, so dispose only after Run has returned.
		/// Nothing happens if no directory was ever created.
		/// </summary>
		public void Dispose()
		{
			if (Directory.Exists(_tempDirectory))
				Directory.Delete(_tempDirectory, true);
		}

		/// <summary>
		/// Password sources are tried in order: the item's own stored password unless the item is
		/// flagged to use the default, then what EmailToPasswordMappingsHelper returns for the
		/// item, then the registry default. Example: flag false, stored password empty, mapping
		/// "abc" gives "abc" and the registry is not read. Returns false when no item is given,
		/// when the prompt is cancelled or left blank, or when no password exists and prompting is
		/// off. CryptAttachments handles its own errors, so once it is reached Run returns true.
		/// </summary>
		public bool Run(object item, bool forceDefaultEncrypt)
		{
			Cursor.Current = Cursors.WaitCursor;

			if (item == null)
			{
				Util.DisplayError(null, "No mail item selected.");
				return false;
			}

			bool exists = false;
			bool useDefaultPassword = OutlookUserProperties.GetBoolUserProperty(item, "UseDefaultPassword", ref exists);
			bool askForPasswordOnEmailSend = RegistryUtility.GetAskForPasswordBeforeEmailSend(false);
			string password = string.Empty;

			// With UseDefaultPassword set, the stored item password is skipped, so the mapping or
			// the registry default decides.
			if (!useDefaultPassword)
			{
				password = OutlookUserProperties.GetStringUserProperty(item, "EvdezaCompanyEncryptPassword",
					ref exists);
			}

			var mappedEmailPassword = EmailToPasswordMappingsHelper.Instance.GetEmailMappedPassword(item);

			if (string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(mappedEmailPassword))
			{
				password = mappedEmailPassword;
			}

			// if no password set, use default password

			if (string.IsNullOrEmpty(password))
			{
				password = RegistryUtility.GetDefaultPassword();
			}
			
			// Still empty after all three sources: the caller's flag is checked first, then the
			// ask-before-send registry setting.
			if (string.IsNullOrEmpty(password))
			{
				if (forceDefaultEncrypt)
				{
					// If forceDefaultEncrypt == true that means we came from the CopyDefaultPassword() function - which ensures there's a default password.
					password = OutlookUserProperties.GetStringUserProperty(item, "EvdezaCompanyEncryptPassword",
						ref exists);
				}
				else if (askForPasswordOnEmailSend)
				{
					// The form hands back the entered password through its Tag; Convert.ToString
					// turns a null Tag into an empty string, which the check below rejects.
					AskForPasswordBeforeSendingContainerForm askFrm = new AskForPasswordBeforeSendingContainerForm();
					DialogResult askFrmDialogResult = askFrm.ShowDialog();

					password = Convert.ToString(askFrm.Tag);
					askFrm.Dispose();

					if (askFrmDialogResult != DialogResult.Yes || string.IsNullOrWhiteSpace(password))
						return false;
				}
				else
				{
					// return false: if the user removed the password after selecting "Crypt"
					Util.DisplayWarning(null, "You need to set the evdeza password to crypt.");
					return false;
				}
			}

			// The resolved password is written back onto the item whichever source supplied it,
			// before any file is touched.
			OutlookUserProperties.PutStringUserProperty(item, "EvdezaCompanyEncryptPassword", password);

			CryptAttachments(item, forceDefaultEncrypt, password);
			return true;
		}

		/// <summary>
		/// The three modes are exclusive and checked by priority: one zip beats one PDF container,
		/// which beats per-attachment encryption. forceDefaultEncrypt switches on both body-as-PDF
		/// and the container, yet a zip setting in the registry still takes precedence.
		/// mailNeedsAdditionalFooter records whether anything was encrypted and decides whether
		/// SetAdditionalFooter runs; SetCorrectBodyFormat runs even when the item has no
		/// Attachments collection. Any exception is shown and swallowed, leaving the mail as far as
		/// processing got.
		/// </summary>
		private void CryptAttachments(dynamic item, bool forceDefaultEncrypt, string password)
		{
			try
			{
				dynamic attachments = BindingUtil.GetProperty(item, "Attachments");
				if (attachments != null)
				{
					bool mailNeedsAdditionalFooter = false;
					bool zipAttachmentsExist = false;
					bool pdfAttachmentsExist = false;

					bool encyrptAttachmentsIntoOneZip = RegistryUtility.GetEncryptAttachmentsIntoOneZip();
					bool encryptEmailBodyAsPdf = forceDefaultEncrypt || RegistryUtility.GetEncryptEmailBodyAsPdf();
					bool encryptAttachmentsIntoOnePdf = forceDefaultEncrypt || RegistryUtility.GetEncryptAttachmentsIntoOnePdf();

					// Read before any mode changes the collection, so the container check below
					// sees the original number of attachments.
					int attachmentsCount = int.Parse(BindingUtil.GetProperty(attachments, "Count").ToString());

					if (encyrptAttachmentsIntoOneZip)
					{
						zipAttachmentsExist = CryptAttachmentsIntoZip(item, attachments, password);
						mailNeedsAdditionalFooter |= zipAttachmentsExist;
					}
					else if (encryptAttachmentsIntoOnePdf)
					{
						pdfAttachmentsExist = CryptPdfContainerWithPdfAttachments(item, attachments, encryptEmailBodyAsPdf, password);
						mailNeedsAdditionalFooter |= pdfAttachmentsExist;

						// Example: two attachments and a successful container add the container
						// notice; a body-only container built from zero attachments does not.
						if (attachmentsCount > 0 & mailNeedsAdditionalFooter)
						{
							IncludeContainerPdfTextIntoBody(item);
						}
					}
					else
					{
						int count = int.Parse(BindingUtil.GetProperty(attachments, "Count").ToString());

						// Outlook collections are 1-based. Adding and deleting wait until after
						// the loop, so the indices used here keep pointing at the same
						// attachments.
						for (int index = 1; index <= count; index++)
						{
							var attachment = BindingUtil.GetProperty(attachments, "Item", index);

							bool isPdfAttachmentEnevdeza = false;

							// Word, Excel and PowerPoint results set only the footer flag; only a
							// PDF also sets pdfAttachmentsExist, which selects the footer text.
							mailNeedsAdditionalFooter |=
								CryptAttachment(attachment, password, out isPdfAttachmentEnevdeza);

							pdfAttachmentsExist |= isPdfAttachmentEnevdeza;
						}

						// if mailNeedsAdditionalFooter is true then, at least one attachment was attempted to encrypt
						// so now we insert the changed attachments back into the email
						if (_attachments != null)
						{
							// Each queued file is added from its encrypted temp copy at the
							// original position (type 1, by value), and the original is deleted
							// only after its replacement was added.
							foreach (AttachmentInfo attachmentInfo in _attachments)
							{
								BindingUtil.InvokeMethod(attachments, "Add", attachmentInfo.FileName, 1,
									attachmentInfo.Position, attachmentInfo.DisplayName);

								BindingUtil.InvokeMethod(attachmentInfo.AttachmentToDelete, "Delete");
							}
						}

						// The body PDF is added after the per-attachment work, so it never passes
						// through CryptAttachment itself.
						if (encryptEmailBodyAsPdf)
						{
							var encryptEmailBodyAsPdfResult = CryptEmailBodyToPdf(item, attachments, password);
							pdfAttachmentsExist |= encryptEmailBodyAsPdfResult;
							mailNeedsAdditionalFooter |= encryptEmailBodyAsPdfResult;
						}
					}

					if (mailNeedsAdditionalFooter)
					{
						// Example: only a .docx was encrypted, so false is passed and
						// SetAdditionalFooter adds just the unregistered notice, and only when the
						// license is not valid.
						SetAdditionalFooter(item, zipAttachmentsExist || pdfAttachmentsExist);
					}
				}

				SetCorrectBodyFormat(item);
			}
			catch (Exception ex)
			{
				ErrorHandler.ShowError(ex);
			}
		}

		/// <summary>
		/// Appends the container notice after a blank-line separator matching the body format. For
		/// HTML the text goes in front of the first closing body tag found case-insensitively; if
		/// none is found, or it sits at index 0, HTMLBody is written back unchanged. Other formats
		/// become plain text with the notice appended. Any exception is ignored.
		/// </summary>
		private void IncludeContainerPdfTextIntoBody(dynamic item)
		{
			try
			{
				var bodyFormat = (OlBodyFormat)BindingUtil.GetProperty(item, "BodyFormat");
				var additionalBodyText = "";

				if (!string.IsNullOrEmpty(DefaultTextsHelper.Instance.DefaultContainerPdfText))
				{
					additionalBodyText += bodyFormat == OlBodyFormat.olFormatHTML ? "<br><br>" : "\r\n\r\n";
					additionalBodyText += bodyFormat == OlBodyFormat.olFormatHTML
						? DefaultTextsHelper.Instance.DefaultContainerPdfTextHtml
						: DefaultTextsHelper.Instance.DefaultContainerPdfText;

					if (bodyFormat == OlBodyFormat.olFormatHTML)
					{
						string htmlBodyContent = (string) BindingUtil.GetProperty(item, "HTMLBody");

						int bodyEndIndex = htmlBodyContent.ToLower().IndexOf("</body>");

						if (bodyEndIndex > 0)
						{
							htmlBodyContent = htmlBodyContent.Insert(bodyEndIndex, additionalBodyText);
						}

						BindingUtil.PutProperty(item, "HTMLBody", htmlBodyContent);
					}
					else
					{
						string bodyContent = (string) BindingUtil.GetProperty(item, "Body");
						// Turns literal backslash-r-backslash-n sequences stored in the text into
						// real line breaks before appending.
						bodyContent += additionalBodyText.Replace("\\r\\n", "\r\n");
						BindingUtil.PutProperty(item, "BodyFormat", (short)OlBodyFormat.olFormatPlain);
						BindingUtil.PutProperty(item, "Body", bodyContent);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// The footer has up to two parts: the encrypted-file footer when a zip or PDF was
		/// produced, and the unregistered notice when the license is not valid. One separator
		/// precedes the whole footer, so with both parts the notice follows the first part
		/// directly. Example in plain text: PDF produced and license invalid gives two line breaks,
		/// footer text, notice. Nothing is written when both parts are absent.
		/// </summary>
		private void SetAdditionalFooter(dynamic item, bool isPdfAttachmentEnevdeza)
		{
			try
			{
				var bodyFormat = (OlBodyFormat)BindingUtil.GetProperty(item, "BodyFormat");
				var additionalBodyText = "";

				if (isPdfAttachmentEnevdeza)
				{
					additionalBodyText += bodyFormat == OlBodyFormat.olFormatHTML ? "<br><br>" : "\r\n\r\n";
					additionalBodyText += bodyFormat == OlBodyFormat.olFormatHTML
						? DefaultTextsHelper.Instance.DefaultEmailFooterTextHTML
						: DefaultTextsHelper.Instance.DefaultEmailFooterText;
				}

				if (!LicenseHelper.Instance.IsLicenseValid)
				{
					if (!isPdfAttachmentEnevdeza)
					{
						additionalBodyText += bodyFormat == OlBodyFormat.olFormatHTML ? "<br><br>" : "\r\n\r\n";
					}

					additionalBodyText += bodyFormat == OlBodyFormat.olFormatHTML
						? Properties.Resources.UnregisteredFooterHTMLText
						: Properties.Resources.UnregisteredFooterPlainText;
				}

				if (!string.IsNullOrEmpty(additionalBodyText))
				{
					if (bodyFormat == OlBodyFormat.olFormatHTML)
					{
						string htmlBodyContent = (string) BindingUtil.GetProperty(item, "HTMLBody");

						// Searching the lowercased copy also matches an uppercase tag; a missing
						// tag (-1) or one at position 0 leaves the body without the footer.
						int bodyEndIndex = htmlBodyContent.ToLower().IndexOf("</body>");

						if (bodyEndIndex > 0)
						{
							htmlBodyContent = htmlBodyContent.Insert(bodyEndIndex, additionalBodyText);
						}

						BindingUtil.PutProperty(item, "HTMLBody", htmlBodyContent);
					}
					else
					{
						additionalBodyText = additionalBodyText.Replace("\\r\\n", "\r\n");
						string bodyContent = (string) BindingUtil.GetProperty(item, "Body");
						bodyContent += additionalBodyText;
						BindingUtil.PutProperty(item, "BodyFormat", (short)OlBodyFormat.olFormatPlain);
						BindingUtil.PutProperty(item, "Body", bodyContent);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Writes the plain body to a Letter-size PDF named after the subject, protects it with the
		/// password, adds it first as MailBody.pdf and only then replaces the body with the default
		/// text, so a failure before that point leaves the body in place. Errors are shown and
		/// reported as false, which leaves the footer flags unchanged.
		/// </summary>
		private bool CryptEmailBodyToPdf(dynamic item, dynamic attachments, string password)
		{
			try
			{
				Tuple<string, string> emailSubjectBody = GetEmailSubjectBody(item);

				// Example: subject "Q3 plan: v2" yields "Q3plan:v2EmailContent.pdf" once
				// whitespace is removed, then "Q3planv2EmailContent.pdf" once the colon, invalid
				// in Windows file names, is stripped, inside a fresh temp subdirectory.
				string emailContentPdfFilename = MakeFileNameWithPattern(emailSubjectBody.Item1 + "EmailContent.pdf");

				ConvertTextToPdf(emailSubjectBody.Item2, emailContentPdfFilename);

				CryptPDF(emailContentPdfFilename, password);

				BindingUtil.InvokeMethod(attachments, "Add", emailContentPdfFilename, 1, 1, "MailBody.pdf");

				SetAfterEmailBodyEvdezaText(item);

				return true;
			}
			catch (Exception ex)
			{
				ErrorHandler.ShowError(ex);
				return false;
			}
		}

		/// <summary>
		/// Item1 is the Subject and Item2 the plain-text Body, both read late-bound.
		/// </summary>
		private Tuple<string, string> GetEmailSubjectBody(dynamic item)
		{
			dynamic subjectToSign = BindingUtil.GetProperty(item, "Subject");
			dynamic bodyToSign = BindingUtil.GetProperty(item, "Body");

			return new Tuple<string, string>(subjectToSign, bodyToSign);
		}

		private void SetEmailBody(dynamic item, string emailBody)
		{
			BindingUtil.PutProperty(item, "BodyFormat", (short)OlBodyFormat.olFormatPlain);
			BindingUtil.PutProperty(item, "Body", emailBody);
		}

		/// <summary>
		/// Replaces the whole body with the configured default text once the original body sits in
		/// an encrypted PDF.
		/// </summary>
		private void SetAfterEmailBodyEvdezaText(dynamic item)
		{
			SetEmailBody(item, DefaultTextsHelper.Instance.DefaultEvdezaEmailBodyText);
		}

		/// <summary>
		/// The whole text goes into one paragraph whose leading is 1.2 times the font size, and
		/// iTextSharp flows it over as many pages as needed. The result is always true; failures
		/// reach the caller as exceptions.
		/// </summary>
		private bool ConvertTextToPdf(string text, string pdfFileName)
		{
			Document doc = new Document(PageSize.Letter);
			// iTextSharp.LGPLv2.Core leaves the stream open when the document closes, so it is closed here.
			using (FileStream pdfStream = new FileStream(pdfFileName, FileMode.Create))
			{
				PdfWriter pdfWriter = PdfWriter.GetInstance(doc, pdfStream);
				doc.Open();

				Paragraph para = new Paragraph();
				para.SetLeading(0, 1.2f);
				para.Add(new Chunk(text));

				doc.Add(para);
				doc.Close();
			}

			return true;
		}

		/// <summary>
		/// Returns false without changes when there are no attachments. All files are saved and
		/// zipped before any original is deleted, so a failure while saving or zipping leaves the
		/// mail's attachments untouched; the zip then goes in at position 1. Errors are shown and
		/// turned into false.
		/// </summary>
		private bool CryptAttachmentsIntoZip(dynamic item, dynamic attachments, string password)
		{
			try
			{
				int attachmentsCount = int.Parse(BindingUtil.GetProperty(attachments, "Count").ToString());

				if (attachmentsCount == 0)
					return false;

				// First save all attachments as single files
				SaveAttachmentsAsFiles(attachments);

				// Three put them into a compression container
				string compressedZipFileName = CreateZipFromAttachments(item, _containerAttachments, password);

				// Now remove all attachments from the mail
				DeleteAttachmentsFromEmail();

				BindingUtil.InvokeMethod(attachments, "Add", compressedZipFileName, 1, 1,
					"EnevdezaFiles.zip");

				return true;
			}
			catch (Exception ex)
			{
				ErrorHandler.ShowError(ex);
				return false;
			}
		}

		/// <summary>
		/// Skips only when there is neither a body to include nor an attachment; with zero
		/// attachments and body inclusion on, the container holds just the body. The container is
		/// encrypted before the originals are deleted and is added at position 1 as
		/// EnevdezaFiles.pdf.
		/// </summary>
		private bool CryptPdfContainerWithPdfAttachments(dynamic item, dynamic attachments, bool encryptBodyIntoPdf, string password)
		{
			try
			{
				int attachmentsCount = int.Parse(BindingUtil.GetProperty(attachments, "Count").ToString());

				if (!encryptBodyIntoPdf && attachmentsCount == 0)
					return false;

				string containerPdfFileName = CreatePdfContainerAndAddAttachmentsAsPdfAttachments(item, attachments, encryptBodyIntoPdf);

				CryptPDF(containerPdfFileName, password);

				// Now remove all attachments from the mail
				DeleteAttachmentsFromEmail();

				BindingUtil.InvokeMethod(attachments, "Add", containerPdfFileName, 1, 1, "EnevdezaFiles.pdf");

				return true;
			}
			catch (Exception ex)
			{
				ErrorHandler.ShowError(ex);
				return false;
			}
		}

		/// <summary>
		/// Saves each attachment whose uppercase extension is in ImageExtensions and renders them
		/// one per page into a PdfSharp file named from the subject. A failure on one attachment is
		/// skipped, so the PDF holds whatever images were saved. The file name gets the same
		/// whitespace and invalid-character cleanup as MakeFileNameWithPattern, written out inline.
		/// </summary>
		private string AddAttachmentImagesToPdf(dynamic item, dynamic attachments)
		{
			if (_imageAttachments == null)
				_imageAttachments = new List<AttachmentInfo>();

			int attachmentsCount = int.Parse(BindingUtil.GetProperty(attachments, "Count").ToString());

			for (int index = 1; index <= attachmentsCount; index++)
			{
				try
				{
					var attachment = BindingUtil.GetProperty(attachments, "Item", index);

					// Get filename
					string fileName = BindingUtil.GetProperty(attachment, "FileName").ToString();
					string extension = Path.GetExtension(fileName);

					if (ImageExtensions.Contains(extension.ToUpper()))
					{
						string fileNameNew = SaveAttachment(attachment, fileName);

						_imageAttachments.Add(new AttachmentInfo {FileName = fileNameNew, AttachmentToDelete = attachment});
					}
				}
				catch (Exception)
				{
					// ignored
				}
			}

			string subject = BindingUtil.GetProperty(item, "Subject");
			string newFileName = GetTempFileNameEx(MakeValidFileName(Regex.Replace(subject + "AttachedImages.pdf", "\\s+","")));

			newFileName = IncludeImagesInPDF(_imageAttachments, newFileName);

			return newFileName;
		}

		/// <summary>
		/// Saves every attachment to disk first, then builds the container from the saved files
		/// plus, when requested, the body text; only Item2, the plain body, is used.
		/// </summary>
		private string CreatePdfContainerAndAddAttachmentsAsPdfAttachments(dynamic item, dynamic attachments, bool encryptBodyIntoPdf)
		{
			// First save all attachments as single files
			SaveAttachmentsAsFiles(attachments);

			string subjectAndBody = null;

			if (encryptBodyIntoPdf)
			{
				subjectAndBody = GetEmailSubjectBody(item).Item2;
			}

			string pdfFileName = IncludeAttachmentsAsPdfAttachments(item, _containerAttachments, subjectAndBody);

			// The body is replaced only once the container holds it.
			if (encryptBodyIntoPdf)
			{
				SetAfterEmailBodyEvdezaText(item);
			}

			return pdfFileName;
		}

		/// <summary>
		/// Adds one page per image and draws it 10 points in from the top-left corner at the page
		/// width minus 20; DrawImage derives the height from the image's aspect ratio.
		/// </summary>
		private string IncludeImagesInPDF(List<AttachmentInfo> imageAttachmentInfos, string pdfFileName)
		{
			PdfDocument document = new PdfDocument();

			foreach (AttachmentInfo attachmentInfo in imageAttachmentInfos)
			{
				PdfPage page = document.AddPage();
				XGraphics gfx = XGraphics.FromPdfPage(page);

				DrawImage(gfx, attachmentInfo.FileName.ToString(), 10, 10, page.Width.Value - 20, page.Height.Value);
			}

			document.Save(pdfFileName);

			return pdfFileName;
		}

		/// <summary>
		/// Builds the container in two passes. First an intermediate A4 PDF holds the body text in
		/// 15-point Times-Roman and, when attachments exist, the attention notice from the
		/// resources with double leading. Then PdfCopy merges that file with the first page of a
		/// language-specific cover template and embeds every saved attachment as a PDF file
		/// attachment under its display name. Exceptions reach the caller after documents and
		/// streams are closed.
		/// </summary>
		private string IncludeAttachmentsAsPdfAttachments(dynamic item, List<AttachmentInfo> pdfAttachmentInfos, string text)
		{
			// Create an instance for the button.
			Rectangle buttonRectangle = new Rectangle(50.0f, 600.0f, 65.0f, 615.0f);

			// Choose whatever fonts you want.
			Font buttonFont = FontFactory.GetFont("Times-Roman", 16);
			Font attentionFont = FontFactory.GetFont("Times-Roman", 15);

			// Cover templates are read from a Templates folder beside the add-in assembly.
			string location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

			string languageName = LanguageHelper.Instance.GetCurrentUILanguage().TwoLetterISOLanguageName;
			string coverDocName = "";

			// Only the two-letter UI language picks the template: de and fr have their own, and
			// any other, such as it, falls back to English.
			switch (languageName)
			{
				case "de":
					coverDocName = "combined-template-de.pdf";
					break;
				case "fr":
					coverDocName = "combined-template-fr.pdf";
					break;
				default:
					coverDocName = "combined-template-en.pdf";
					break;
			}

			// List of input documents to merge
			string attachmentsDocName = MakeFileNameWithPattern("attachments.pdf");
			string coverDocPath = Path.Combine(location, "Templates", coverDocName);
			string outputDocName = MakeFileNameWithPattern("EnevdezaFiles.pdf");

			// Merge body and attachments (in that order)

			iTextSharp.text.Document attachmentsDoc = new iTextSharp.text.Document(PageSize.A4);
			FileStream attachmentsStream = null, outputStream = null;
			try
			{
				attachmentsStream = new FileStream(attachmentsDocName, FileMode.Create);
				var attachmentPdfWriter = PdfWriter.GetInstance(attachmentsDoc, attachmentsStream);
				attachmentsDoc.Open();

				// No else block is needed because an empty email body is not possible - either an attachment or a body must be present ... surely :-)
				Paragraph paragraph = new Paragraph();
				if (!string.IsNullOrEmpty(text))
				{
					paragraph = new Paragraph();
					paragraph.SetLeading(0, 1.2f);
					paragraph.Add(new Chunk(text, attentionFont));
					attachmentsDoc.Add(paragraph);
				}

				// The notice refers to embedded files, so it is added only when at least one
				// attachment exists.
				if (pdfAttachmentInfos.Count > 0)
				{
					paragraph = new Paragraph();
					paragraph.SetLeading(0, 2f);
					paragraph.Add(new Chunk(Properties.Resources.PDF_Attachment_Attention, attentionFont));
					attachmentsDoc.Add(paragraph);
				}

			}
			catch (Exception ex)
			{
				throw;
			}
			finally
			{
				// Closing the document before disposing the stream completes the intermediate PDF,
				// which the merge step opens again with PdfReader.
				attachmentsDoc.Close();
				attachmentsStream?.Dispose();
			}

			iTextSharp.text.Document oDoc = new iTextSharp.text.Document(PageSize.A4);
			bool doNotIncludeCover = RegistryUtility.GetDoNotIncludeCover();
			bool includeCoverAsFirstPage = RegistryUtility.GetIncludeCoverAsFirstPage();
			bool includeCoverAsLastPage = RegistryUtility.GetIncludeCoverAsLastPage();

			try
			{
				outputStream = new FileStream(outputDocName, FileMode.Create);
				PdfCopy pdfMerger = new PdfCopy(oDoc, outputStream);

				oDoc.Open();

				// cover as first page
				Action includeCoverFile = new Action(() =>
				{
					// Only page 1 of the template is imported.
					PdfReader coverReader = new PdfReader(coverDocPath);
					PdfImportedPage coverPage = pdfMerger.GetImportedPage(coverReader, 1);
					pdfMerger.AddPage(coverPage);
					coverReader.Close();
				});

				// body
				Action includeBody = new Action(() =>
				{
					PdfReader reader = new PdfReader(attachmentsDocName);
					for (int i = 1; i <= reader.NumberOfPages; i++)
					{
						PdfImportedPage page = pdfMerger.GetImportedPage(reader, i);
						pdfMerger.AddPage(page);
					}
					reader.Close();
				});

				// The do-not-include flag wins over both others, first page wins over last page
				// when both are set, and with neither set no cover is added. Example: first false
				// and last true give the body pages followed by the cover.
				if (doNotIncludeCover || !(includeCoverAsFirstPage || includeCoverAsLastPage))
				{
					includeBody();
				}
				else if (includeCoverAsFirstPage)
				{
					// cover as first page
					includeCoverFile();
					includeBody();
				}
				else if (includeCoverAsLastPage)
				{
					// cover as laste page
					includeBody();
					includeCoverFile();
				}

				// attachments
				foreach (AttachmentInfo attachmentInfo in pdfAttachmentInfos)
				{
					// Embeds the saved temp file under the attachment's display name, so readers
					// see the original names; the merged pages stay unchanged.
					PdfFileSpecification fs = PdfFileSpecification.FileEmbedded(pdfMerger,
						attachmentInfo.FileName.ToString(),
						attachmentInfo.DisplayName.ToString(), null);

					pdfMerger.AddFileAttachment(fs);
				}
			}
			catch (Exception ex)
			{
				throw;
			}
			finally
			{
				oDoc.Close();
				outputStream?.Dispose();
			}

			return outputDocName;
		}

		/// <summary>
		/// The drawn height is width × PixelHeight / PixelWidth, which keeps the aspect ratio.
		/// Example: a 1000 × 500 pixel image at width 575 points is drawn 287.5 points high.
		/// </summary>
		private void DrawImage(XGraphics gfx, string imagePath, double x, double y, double width, double height)
		{
			XImage image = XImage.FromFile(imagePath);
			gfx.DrawImage(image, x, y, width, (double)image.PixelHeight / image.PixelWidth * width);
		}

		/// <summary>
		/// Berechnet die erforderliche Höhe eines Textes, der in einen Rahmen geschrieben wird.
		/// </summary>
		/// <param name="gfx">Das Grafikobjekt der PDF-Seite.</param>
		/// <param name="text">Der Text, dessen Höhe berechnet werden soll.</param>
		/// <param name="rectWidth">Die Breite des Textrahmens.</param>
		/// <param name="textFont">Die zu verwendende Schriftart.</param>
		/// <returns>Die benötigte Höhe für den Text in Punkten</returns>
		private static double GetTextHeight(XGraphics gfx, string text, double rectWidth, XFont textFont)
		{
			// Höhe einer Zeile:
			double zeilenhoehe = textFont.GetHeight();

			// Die gesamte Höhe unter der Annahme, dass nicht umgebrochen wird:
			var textSize = gfx.MeasureString(text, textFont);
			double gesamthoehe = textSize.Height;
			double gesamtbreite = textSize.Width;

			// Es muss umgebrochen werden:
			if (gesamtbreite > rectWidth)
			{
				// Die Anzahl der Umbrüche ist die Gesamtbreite durch die Breite des Textrahmens geteilt 
				int umbrueche = ((int)Math.Ceiling(gesamtbreite / rectWidth)) - 1;
				// Example: text 450 points wide in a 200-point frame gives Ceiling(2.25) − 1 = 2
				// breaks, so the result is the single-line height plus two line heights.
				return gesamthoehe + (umbrueche * zeilenhoehe);
			}
			else
			{
				// Kein Umbruch nötig
				return gesamthoehe;
			}
		}

		/// <summary>
		/// Leaves HTML untouched and turns every other format, rich text and unspecified included,
		/// into plain text.
		/// </summary>
		private void SetCorrectBodyFormat(dynamic item)
		{
			var bodyFormat = (OlBodyFormat)BindingUtil.GetProperty(item, "BodyFormat");

			// HTML emails needs to be left as they are
			if (bodyFormat != OlBodyFormat.olFormatHTML)
			{
				BindingUtil.PutProperty(item, "BodyFormat", (short)OlBodyFormat.olFormatPlain);
				// HTMLBody will be automatically generated by Outlook
			}
		}

		/// <summary>
		/// Picks a handler by the DDE application registered for the extension or by the extension
		/// itself, in order Word, Excel, PowerPoint, PDF; an extension registered to WINWORD takes
		/// the Word path even when it is not .doc or .docx. Returns true only when a handler
		/// returned without throwing, which includes files skipped as already protected; a thrown
		/// error is shown and yields false. isPdfAttachmentEnevdeza is set only for .pdf.
		/// </summary>
		private bool CryptAttachment(dynamic attachment, string password, out bool isPdfAttachmentEnevdeza)
		{
			bool foundEncryptableFormat = false;
			isPdfAttachmentEnevdeza = false;

			try
			{
				//  Get filename
				string fileName = BindingUtil.GetProperty(attachment, "FileName").ToString();
				string extension = Path.GetExtension(fileName);

				// Use the registry to determine a better application than the filename extension 
				string application = Util.AssocQueryString(Util.AssocStr.DDEApplication, extension).ToUpper();

				if (application == ("WINWORD") || extension.ToUpper() == ".DOC" || extension.ToUpper() == ".DOCX")
				{
					CryptWordAttachment(attachment, password, fileName);
					foundEncryptableFormat = true;
				}
				else if (application == ("EXCEL") || extension.ToUpper() == ".XLS" || extension.ToUpper() == ".XLSX")
				{
					CryptExcelAttachment(attachment, password, fileName);
					foundEncryptableFormat = true;
				}
				else if (application == ("POWERPNT") || extension.ToUpper() == ".PPT" || extension.ToUpper() == ".PPTX")
				{
					CryptPowerPointAttachment(attachment, password, fileName);
					foundEncryptableFormat = true;
				}
				else if (extension.ToUpper() == ".PDF")
				{
					CryptPDFAttachment(attachment, password, fileName);
					foundEncryptableFormat = true;
					isPdfAttachmentEnevdeza = true;
				}
			}
			catch (Exception ex)
			{
				ErrorHandler.ShowError(ex);
			}

			return foundEncryptableFormat;
		}

		/// <summary>
		/// Writes the encrypted file back into the attachment. It first reads the binary property
		/// at the tag below; if that read throws, the attachment is queued in _attachments with
		/// file, position and display name so CryptAttachments can add the file again and delete
		/// the original after its loop. If the read succeeds, the file's bytes are written to that
		/// same property, replacing the content in place.
		/// </summary>
		private void UpdateAttachment(dynamic attachment, string fileName)
		{
			bool updateAsEmailItem = false;

			dynamic pa = BindingUtil.GetProperty(attachment, "PropertyAccessor");

			try
			{
				BindingUtil.InvokeMethod(pa, "GetProperty", "http://schemas.microsoft.com/mapi/proptag/0x37010102");
			}
			catch (Exception)
			{
				updateAsEmailItem = true;
			}

			if (updateAsEmailItem)
			{
				dynamic parent = BindingUtil.GetProperty(attachment, "Parent");
				if (parent != null)
				{
					dynamic parentAttachments = BindingUtil.GetProperty(parent, "Attachments");
					if (parentAttachments != null)
					{
						// store the file name for later adding to the attachments
						// and save the attachment position because the relay of the date is important
						if (_attachments == null)
							_attachments = new List<AttachmentInfo>();

						dynamic attachmentPosition = BindingUtil.GetProperty(attachment, "Position");

						// fix / workaround for outlook bug
						attachmentPosition = ((int) attachmentPosition == 0) ? 1 : attachmentPosition;

						var displayName = BindingUtil.GetProperty(attachment, "DisplayName");

						_attachments.Add(new AttachmentInfo { FileName = fileName, Position = attachmentPosition, DisplayName = displayName, AttachmentToDelete = attachment });
					}
				}

				return;
			}
			else
			{
				using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
				{
					BinaryReader br = new BinaryReader(fs);

					// The whole file is read into one array, whose length is cast to Int32.
					byte[] bytes = br.ReadBytes((Int32)fs.Length);

					BindingUtil.InvokeMethod(pa, "SetProperty", "http://schemas.microsoft.com/mapi/proptag/0x37010102", bytes);
				}
			}
		}

		/// <summary>
		/// Saves the attachment, opens it in a hidden Word instance started by ProgID, which throws
		/// if Word is not registered, sets AES128 encryption or falls back to RC4, sets the
		/// password, saves over the temp file, closes it and hands the file to UpdateAttachment.
		/// The fifth Open argument is a password, so a document that is already protected fails
		/// with the inner HResult checked below and is left unchanged. ApplicationCleanUp nulls its
		/// references, so the call in finally only does work after an early return or an exception.
		/// </summary>
		private void CryptWordAttachment(dynamic attachment, string password, string fileName)
		{
			dynamic wordApplication = null;
			dynamic wordDocuments = null;
			dynamic wordDocument = null;
			try
			{
				string tempFileName = SaveAttachment(attachment, fileName);

				// Create new instance of Word 
				wordApplication = Activator.CreateInstance(Type.GetTypeFromProgID("Word.Application", true));

				// Make it invisible.
				BindingUtil.PutProperty(wordApplication, "Visible", false);

				// Open the attachment in Word.
				wordDocuments = BindingUtil.GetProperty(wordApplication, "Documents");

                try
                {
                    wordDocument = BindingUtil.InvokeMethod(wordDocuments, "OpenNoRepairDialog", new object[] { tempFileName, false, false, false, "fake_password" });
                }
                catch (Exception ex)
                {
                    // Only this inner HResult counts as already protected; any other open error is
                    // rethrown to CryptAttachment.
                    if (ex.InnerException != null && ex.InnerException.HResult == unchecked((int)0x800A1520))
                    {
                        // There is no need to encrypt it, it is already enevdeza (maybe with an unknown password).
                        return;
                    }
                    else
                    {
                        throw;
                    }
                }

                // First assume, that we have an Office 2010- document.
				// Use the highest encryption that seams to be available, otherwhise the script will break.                
                try
                {
                    // Play the save change.
                    BindingUtil.InvokeMethod(wordDocument, "SetPasswordEncryptionOptions", "Microsoft RSA SChannel Cryptographic Provider", "AES128", 128, true);
                }
                catch
                {
                    // Play the save change.
                    BindingUtil.InvokeMethod(wordDocument, "SetPasswordEncryptionOptions", "Microsoft RSA SChannel Cryptographic Provider", "RC4", 128, true);
                }
    
                BindingUtil.PutProperty(wordDocument, "Password", password);

				BindingUtil.InvokeMethod(wordDocument, "Save");
				BindingUtil.InvokeMethod(wordDocument, "Close");

				// Word is quit and released before UpdateAttachment reads the saved file.
				ApplicationCleanUp(ref wordApplication, ref wordDocuments, ref wordDocument);

				UpdateAttachment(attachment, tempFileName);
			}
			finally
			{
				// Call ourselves in case of an exception to prevent the Word process from keeping alive.
				ApplicationCleanUp(ref wordApplication, ref wordDocuments, ref wordDocument);
			}
		}

		/// <summary>
		/// Same flow as the Word path, using Workbooks.Open, whose fifth argument is the password;
		/// a different inner HResult marks an already protected workbook.
		/// </summary>
		private void CryptExcelAttachment(dynamic attachment, string password, string fileName)
		{
			dynamic excelApplication = null;
			dynamic excelWorkbooks = null;
			dynamic excelWorkbook = null;
			try
			{
				string tempFileName = SaveAttachment(attachment, fileName);

				// Create new instance of Excel.
				excelApplication = Activator.CreateInstance(Type.GetTypeFromProgID("Excel.Application", true));

				// Make it invisible.
				BindingUtil.PutProperty(excelApplication, "Visible", false);

				// Open the attachment in Excel.
				excelWorkbooks = BindingUtil.GetProperty(excelApplication, "Workbooks");

                try
                {
                    excelWorkbook = BindingUtil.InvokeMethod(excelWorkbooks, "Open", new object[] { tempFileName, Type.Missing, Type.Missing, Type.Missing, "fake_password" });
                }
                catch (Exception ex)
                {
                    if (ex.InnerException != null && ex.InnerException.HResult == unchecked((int)0x800A03EC))
                    {
                        // There is no need to encrypt it, it is already enevdeza (maybe with an unknown password).
                        return;
                    }
                    else
                    {
                        throw;
                    }
                }

				// First assume, that we have an Office 2010- document.
				// Use the highest encryption that seams to be available, otherwhise the script will break.
				try
				{
					// Play the save change.
					BindingUtil.InvokeMethod(excelWorkbook, "SetPasswordEncryptionOptions", "Microsoft RSA SChannel Cryptographic Provider", "AES128", 128, true);
				}
				catch
				{
					// Play the save change.
					BindingUtil.InvokeMethod(excelWorkbook, "SetPasswordEncryptionOptions", "Microsoft RSA SChannel Cryptographic Provider", "RC4", 128, true);
				}
				
				BindingUtil.PutProperty(excelWorkbook, "Password", password);

				BindingUtil.InvokeMethod(excelWorkbook, "Save");
				BindingUtil.InvokeMethod(excelWorkbook, "Close");

				ApplicationCleanUp(ref excelApplication, ref excelWorkbooks, ref excelWorkbook);

				UpdateAttachment(attachment, tempFileName);
			}
			finally
			{
				// Call ourselves in case of an exception to prevent the Excel process from keeping alive.
				ApplicationCleanUp(ref excelApplication, ref excelWorkbooks, ref excelWorkbook);
			}
		}

		/// <summary>
		/// Same flow as the Word path, but the instance's visibility is not set and Open takes no
		/// password; ReadOnly, Untitled and WithWindow are all false. Any exception on open is
		/// taken as an already protected file, and the attachment is left unchanged.
		/// </summary>
		private void CryptPowerPointAttachment(dynamic attachment, string password, string fileName)
		{
			dynamic powerPointApplication = null;
			dynamic powerPointPresentations = null;
			dynamic powerPointPresentation = null;
			try
			{
				string tempFileName = SaveAttachment(attachment, fileName);

				// Create new instance of PowerPoint.
				powerPointApplication = Activator.CreateInstance(Type.GetTypeFromProgID("PowerPoint.Application", true));

				// Open the attachment in PowerPoint.
				powerPointPresentations = BindingUtil.GetProperty(powerPointApplication, "Presentations");

                try
                {
                    powerPointPresentation = BindingUtil.InvokeMethod(powerPointPresentations, "Open", tempFileName, false, false, false);
                }
                catch (Exception ex)
                {
                    // There is no need to encrypt it, it is already enevdeza (maybe with an unknown password).
                    return;
                }

				// First assume, that we have an Office 2010- document.
				// Use the highest encryption that seams to be available, otherwhise the script will break.
				try
				{
					// Play the save change.
					BindingUtil.InvokeMethod(powerPointPresentation, "SetPasswordEncryptionOptions", "Microsoft RSA SChannel Cryptographic Provider", "AES128", 128, true);
				}
				catch
				{
					// Play the save change.
					BindingUtil.InvokeMethod(powerPointPresentation, "SetPasswordEncryptionOptions", "Microsoft RSA SChannel Cryptographic Provider", "RC4", 128, true);
				}

				BindingUtil.PutProperty(powerPointPresentation, "Password", password);

				BindingUtil.InvokeMethod(powerPointPresentation, "Save");
				BindingUtil.InvokeMethod(powerPointPresentation, "Close");

				ApplicationCleanUp(ref powerPointApplication, ref powerPointPresentations, ref powerPointPresentation);

				UpdateAttachment(attachment, tempFileName);
			}
			finally
			{
				// Call ourselves in case of an exception to prevent the PowerPoint process from keeping alive.
				ApplicationCleanUp(ref powerPointApplication, ref powerPointPresentations, ref powerPointPresentation);
			}
		}

		/// <summary>
		/// Forces a garbage collection and waits for finalizers so wrappers left behind by dynamic
		/// calls are released, then releases the document, the collection and last the application
		/// after calling Quit. Each reference is nulled through ref, so a second call on the same
		/// variables does nothing.
		/// </summary>
		private static void ApplicationCleanUp(ref dynamic application, ref dynamic documents, ref dynamic document)
		{
			if (application != null || documents != null || document != null)
			{
				GC.Collect();
				GC.WaitForPendingFinalizers();

				if (document != null)
				{
					Marshal.ReleaseComObject(document);
					document = null;
				}

				if (documents != null)
				{
					Marshal.ReleaseComObject(documents);
					documents = null;
				}

				if (application != null)
				{
					BindingUtil.InvokeMethod(application, "Quit");
					Marshal.ReleaseComObject(application);
					application = null;
				}
			}
		}

		/// <summary>
		/// The temp copy is protected in place, then written back the same way as the Office files.
		/// </summary>
		private void CryptPDFAttachment(dynamic attachment, string password, string fileName)
		{
			string tempFileName = SaveAttachment(attachment, fileName);

			CryptPDF(tempFileName, password);

			UpdateAttachment(attachment, tempFileName);
		}

		/// <summary>
		/// Opens the file with PdfSharp for modification, sets the user password with every
		/// permission granted and saves over the same path. When opening fails with the HResult
		/// checked below and the file reports a password, it is returned untouched; any other open
		/// error propagates. No owner password is set here.
		/// </summary>
		private void CryptPDF(string fileName, string password)
		{
			PdfDocument document = null;
			try
			{
				document = PdfSharp.Pdf.IO.CompatiblePdfReader.Open(fileName, PdfSharp.Pdf.IO.PdfDocumentOpenMode.Modify);
			}
			catch (Exception exc)
			{
				if (exc.HResult == unchecked((int)0x80131500) && PdfSharp.Pdf.IO.CompatiblePdfReader.HasPassword(fileName))
				{
					// There is no need to encrypt it, it is already enevdeza (maybe with an unknown password).
					return;
				}
				else
				{
					throw;
				}
			}

			PdfSecuritySettings securitySettings = document.SecuritySettings;

			// Setting one of the passwords automatically sets the security level to PdfDocumentSecurityLevel.Encrypted128Bit.
			securitySettings.UserPassword = password;

			// As of now, everything is allowed.
			securitySettings.PermitAccessibilityExtractContent = true;
			securitySettings.PermitAnnotations = true;
			securitySettings.PermitAssembleDocument = true;
			securitySettings.PermitExtractContent = true;
			securitySettings.PermitFormsFill = true;
			securitySettings.PermitFullQualityPrint = true;
			securitySettings.PermitModifyDocument = true;
			securitySettings.PermitPrint = true;

			// Save the document.
			document.Save(fileName);
		}

		/// <summary>
		/// Creates a WinZip AES-256 archive with the password and adds each saved file under its
		/// bare file name; since each temp file sits in its own random subdirectory, that name is
		/// the original attachment file name. Each file is read fully into memory before being
		/// added, and the zip is saved in a fresh temp subdirectory whose path is returned.
		/// </summary>
		private string CreateZipFromAttachments(dynamic item, List<AttachmentInfo> containerAttachments, string password)
		{
			using (ZipFile zip = new ZipFile())
			{
				zip.Encryption = EncryptionAlgorithm.WinZipAes256;
				zip.Password = password;

				foreach (AttachmentInfo attachmentInfo in containerAttachments)
				{
					string fileNameInner = Path.GetFileName(attachmentInfo.FileName.ToString());
					byte[] fileContent = File.ReadAllBytes(attachmentInfo.FileName.ToString());
					zip.AddEntry(fileNameInner, fileContent);
				}

				// Save the zip
				string fileName = MakeFileNameWithPattern("EnevdezaFiles.zip");

				zip.Save(fileName);

				return fileName;
			}
		}

		/// <summary>
		/// Removes from the mail every attachment recorded in _containerAttachments; both callers
		/// run it only after the container file has been written.
		/// </summary>
		private void DeleteAttachmentsFromEmail()
		{
			foreach (AttachmentInfo attachmentInfo in _containerAttachments)
			{
				BindingUtil.InvokeMethod(attachmentInfo.AttachmentToDelete, "Delete");
			}
		}

		/// <summary>
		/// Saves every attachment to its own temp file and records path, display name and
		/// attachment object. The catch rethrows, so the first failing attachment aborts the save
		/// and the caller's mode.
		/// </summary>
		private void SaveAttachmentsAsFiles(dynamic attachments)
		{
			if (_containerAttachments == null)
				_containerAttachments = new List<AttachmentInfo>();
			int attachmentsCount = int.Parse(BindingUtil.GetProperty(attachments, "Count").ToString());

			for (int index = 1; index <= attachmentsCount; index++)
			{
				try
				{
					var attachment = BindingUtil.GetProperty(attachments, "Item", index);

					// Get filename
					string fileName = BindingUtil.GetProperty(attachment, "FileName").ToString();
					string displayName = BindingUtil.GetProperty(attachment, "DisplayName").ToString();

					string tempFileName = SaveAttachment(attachment, fileName);

					_containerAttachments.Add(new AttachmentInfo { FileName = tempFileName, DisplayName = displayName, AttachmentToDelete = attachment });
				}
				catch
				{
					throw;
				}        
			}
		}

		/// <summary>
		/// The file keeps its original name inside a new random temp subdirectory, so two
		/// attachments with the same name do not overwrite each other.
		/// </summary>
		private string SaveAttachment(dynamic attachment, string fileName)
		{
			dynamic pa = BindingUtil.GetProperty(attachment, "PropertyAccessor");

			// Get a unique name ...
			string tempFileName = GetTempFileNameEx(fileName);

			BindingUtil.InvokeMethod(attachment, "SaveAsFile", tempFileName);

			return tempFileName;
		}

		/// <summary>
		/// Removes all whitespace, strips invalid file-name characters and trailing dots, then
		/// places the name in a fresh temp subdirectory.
		/// </summary>
		private string MakeFileNameWithPattern(string pattern)
		{
			return GetTempFileNameEx(MakeValidFileName(Regex.Replace(pattern, "\\s+", "")));
		}

		/// <summary>
		/// Each call creates a new random subdirectory of the session directory and returns the
		/// given name inside it; the file itself is not created. Creation is retried with a new
		/// random name, and the exception is rethrown on the tenth failure.
		/// </summary>
		private string GetTempFileNameEx(string fileName)
		{
			// Try to create temp directory 10 times to avoid any problem with exists directories (which are not empty)
			string newTempDir;
			int numberOfTries = 0;

			while (true)
			{
				newTempDir = Path.Combine(GetTempDirectory(), Path.GetRandomFileName());

				try
				{
					Directory.CreateDirectory(newTempDir);

					return newTempDir + Path.DirectorySeparatorChar + fileName;
				}
				catch (Exception)
				{
					numberOfTries++;
					if (numberOfTries == 10)
						throw;
				}
			}
		}

		/// <summary>
		/// The first alternative removes a trailing run of dots together with any invalid
		/// characters just before it; the second removes every run of invalid characters. Examples:
		/// "a&lt;b&gt;.pdf" becomes "ab.pdf" and "report.." becomes "report".
		/// </summary>
		private static string MakeValidFileName(string name)
		{
			string invalidChars = Regex.Escape(new string(Path.GetInvalidFileNameChars()));
			string invalidRegStr = string.Format(@"([{0}]*\.+$)|([{0}]+)", invalidChars);

			return Regex.Replace(name, invalidRegStr, "");
		}

		/// <summary>
		/// Returns the existing session directory, or creates one under the system temp path when
		/// none exists yet or it was removed. Creation is retried with a new random name, and the
		/// tenth failure rethrows.
		/// </summary>
		private string GetTempDirectory()
		{
			// Try to create temp directory 10 times to avoid any problem with exists directories (which are not empty)
			int numberOfTries = 0;

			while (!Directory.Exists(_tempDirectory))
			{
				_tempDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

				try
				{
					Directory.CreateDirectory(_tempDirectory);

					return _tempDirectory;
				}
				catch (Exception)
				{
					numberOfTries++;
					if (numberOfTries == 10)
						throw;
				}
			}
			return _tempDirectory;
		}
	    
		/// <summary>
		/// Fields are object-typed so late-bound Outlook values can be stored as they come;
		/// FileName is the temp path, Position is set only by UpdateAttachment, and
		/// AttachmentToDelete is the Outlook attachment removed once its replacement is in place.
		/// </summary>
		private struct AttachmentInfo
		{
			public object FileName;
			public object Position;
			public object DisplayName;
			public object AttachmentToDelete;
		}

		/// <summary>
		/// Entries are uppercase with a leading dot to match Path.GetExtension(...).ToUpper();
		/// other spellings such as .JPEG or .TIF are not matched.
		/// </summary>
		public static readonly List<string> ImageExtensions = new List<string> { ".JPG", ".JPE", ".BMP", ".GIF", ".PNG" };
	}
}
