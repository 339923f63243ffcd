namespace evdeza.company.outlook.addin
{
    public enum OlBodyFormat : int
    {
        /// <summary>
        ///  The body format has not been set. Accessing the Body property will cause an implicit format transition and the body will take on the value of RTFBody or HTMLBody, depending on which was last set.
        /// </summary>
        olFormatUnspecified = 0,

        /// <summary>
        ///  Body is formatted as plain text. Equivalent to MIME type "text/plain".
        /// </summary>
        olFormatPlain = 1,

        /// <summary>
        ///  Body is formatted as HTML. Equivalent to MIME type "text/html".
        /// </summary>
        olFormatHTML = 2,

        /// <summary>
        ///  Body is formatted as Outlook rich text. Equivalent to MIME type "text/rtf" (Outlook sends and receives Outlook rich text as application/ms-tnef).
        /// </summary>
        olFormatRichText = 3,
    }
}
