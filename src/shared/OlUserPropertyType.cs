/*
 * Outlook's numeric type codes for text and yes/no user properties.
 */
namespace shared
{
    public enum OlUserPropertyType
    {
        olText = 1,
        olYesNo = 6
    }
}
