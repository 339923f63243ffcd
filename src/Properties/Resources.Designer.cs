// Strongly typed access to Resources.resx (strings) and the button images in Resources/*.png.
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace evdeza.company.outlook.addin.Properties
{
    internal class Resources
    {
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("evdeza.company.outlook.addin.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        private static string GetString(string name)
        {
            return ResourceManager.GetString(name, Culture);
        }

        private static Bitmap GetImage(string name)
        {
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("evdeza.company.outlook.addin.Resources." + name + ".png"));
        }

        internal static string DefaultEmailFooterPlainText => GetString("DefaultEmailFooterPlainText");
        internal static string DefaultEvdezaEmailBodyText => GetString("DefaultEvdezaEmailBodyText");
        internal static string DoesNotMeetPasswordRequirements => GetString("DoesNotMeetPasswordRequirements");
        internal static string HOWTO_REMOVE_FOOTER_PLAINTEXT => GetString("HOWTO_REMOVE_FOOTER_PLAINTEXT");
        internal static string PDFContainerText => GetString("PDFContainerText");
        internal static string PDF_CONTAINER_TEXT => GetString("PDF_CONTAINER_TEXT");
        internal static string PDF_Attachment_Attention => GetString("PDF_Attachment_Attention");
        internal static string PasswordRequirements => GetString("PasswordRequirements");
        internal static string PasswordRequirement_MinimumLength => GetString("PasswordRequirement_MinimumLength");
        internal static string PasswordRequirements_LowerCaseLetters => GetString("PasswordRequirements_LowerCaseLetters");
        internal static string PasswordRequirements_UpperCaseLetters => GetString("PasswordRequirements_UpperCaseLetters");
        internal static string PasswordRequirements_Number => GetString("PasswordRequirements_Number");
        internal static string PasswordRequirements_SpecialCharacters => GetString("PasswordRequirements_SpecialCharacters");
        internal static string PasswordRequirements_Y => GetString("PasswordRequirements_Y");
        internal static string PasswordRequirements_N => GetString("PasswordRequirements_N");
        internal static string SendWithoutEncryption => GetString("SendWithoutEncryption");
        internal static string SomethingWentWrongWithEmailToPasswordMappingLoadingText => GetString("SomethingWentWrongWithEmailToPasswordMappingLoadingText");
        internal static string UnregisteredFooterPlainText => GetString("UnregisteredFooterPlainText");
        internal static string UnregisteredFooterHTMLText => GetString("UnregisteredFooterHTMLText");
        internal static string Unregistered_Url => GetString("Unregistered_Url");
        internal static string WPF_Help_MoreInfo_Url => GetString("WPF_Help_MoreInfo_Url");
        internal static string WPF_Exception_Database_Permission => GetString("WPF_Exception_Database_Permission");
        internal static string Ribbon_CryptCommand_Label => GetString("Ribbon_CryptCommand_Label");
        internal static string Ribbon_AttachmentSettingsCommand_Label => GetString("Ribbon_AttachmentSettingsCommand_Label");
        internal static string Ribbon_PreferencesCommand_Label => GetString("Ribbon_PreferencesCommand_Label");
        internal static string Ribbon_HelpCommand_Label => GetString("Ribbon_HelpCommand_Label");
        internal static string Ribbon_GroupSend_Label => GetString("Ribbon_GroupSend_Label");
        internal static string Ribbon_ManageGroup_Label => GetString("Ribbon_ManageGroup_Label");
        internal static string Ribbon_EvdezaEmailGroup_Label => GetString("Ribbon_EvdezaEmailGroup_Label");

        internal static Bitmap AboutButtonImage => GetImage("AboutButtonImage");
        internal static Bitmap CryptButtonImage => GetImage("CryptButtonImage");
        internal static Bitmap CryptButtonImage2 => GetImage("CryptButtonImage2");
        internal static Bitmap EncryptPreferencesImage => GetImage("EncryptPreferencesImage");
        internal static Bitmap UncryptButtonImage => GetImage("UncryptButtonImage");
    }
}
