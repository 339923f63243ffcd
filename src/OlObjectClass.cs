namespace evdeza.company.outlook.addin
{
    /// <summary>
    /// Specifies the class of an Outlook item.
    /// </summary>
    public enum OlObjectClass : int
    {
        /// <summary>
        /// Specifies a Unknown. (Unknown = -1)
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Specifies a Mail item or class. (Mail = 43)
        /// </summary>
        Mail = 0x2B,
    }
}
