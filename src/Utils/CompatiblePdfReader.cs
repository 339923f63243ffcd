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
    }
}
