/*
 * Result codes; Success is zero, so the enum's default value means success.
 */
namespace evdeza.company.outlook.addin
{

    public enum ErrorCode
    {
        Success = 0,
        UnhandledError = 1,
        OutlookOMError = 2
    }

}
