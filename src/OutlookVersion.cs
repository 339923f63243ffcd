/*
 * Maps supported Outlook releases to their major version numbers; zero means unsupported.
 */
namespace evdeza.company.outlook.addin
{
    public enum OutlookVersion
    {
        Unsupported = 0,

        Outlook2010 = 14,

        Outlook2013 = 15,

        Outlook2016 = 16,
    }
}
