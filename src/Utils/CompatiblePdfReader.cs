using System.IO;

namespace PdfSharp.Pdf.IO
{
    /// <summary>
    /// Opens a PDF for CryptEmailAttachments from a copy in memory, so that the document can be
    /// saved over its own file (PdfReader may keep the file open). A document that already has a
    /// password throws, as PdfReader does without a password.
    /// </summary>
    public static class CompatiblePdfReader
    {
        public static PdfDocument Open(string path, PdfDocumentOpenMode openMode)
        {
            return PdfReader.Open(new MemoryStream(File.ReadAllBytes(path)), openMode);
        }
    }
}
