/*
 * License states; Error is declared first, so it is the enum's default value.
 */
namespace evdeza.company.outlook.addin.BusinessObjects.Helpers
{

    public enum LicenseStatus
    {
        Error,

        Active,

        Pending,

        Invalid,

        Expired,
    }

}
