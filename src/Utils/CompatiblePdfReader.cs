namespace PdfSharp.Pdf.IO
{
    /// <summary>
    /// Opens a PDF for CryptEmailAttachments. A document that already has a password throws,
    /// as PdfReader does without a password.
    /// </summary>
    public static class CompatiblePdfReader
    {
        public static PdfDocument Open(string path, PdfDocumentOpenMode openMode)
        {
            return PdfReader.Open(path, openMode);
        }

        /// <summary>True when the document asks for a password: the reader is told not to go on, so it returns no document.</summary>
        public static bool HasPassword(string path)
        {
            return PdfReader.Open(path, PdfDocumentOpenMode.InformationOnly, args => args.Abort = true) == null;
        }
    }
}
