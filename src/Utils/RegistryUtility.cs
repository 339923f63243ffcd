/*
 * Reads and writes the add-in's per-user settings as named values under one fixed key in
 * HKEY_CURRENT_USER, plus the Office UI language from Office's own keys. Nearly every getter
 * follows one shape: open the key with CreateSubKey, read a named value, convert it, and fall back
 * to the caller's default when the value is missing or any step throws. Setters write the same
 * names back and let exceptions reach the caller. Several values pass through SecurityUtil's
 * EncryptString and DecryptString with one fixed second argument, so each such getter and setter
 * pair must change together. IsCryptAttachments combines per-item Outlook properties with these
 * stored settings.
 */
using Microsoft.Win32;
using evdeza.company.outlook.addin.BusinessObjects.Helpers;
using System;

namespace evdeza.company.outlook.addin.Utils
{
    /// <summary>
    /// All members are static and the class holds no fields. Every call reopens the registry key,
    /// so nothing is cached between calls and a setter's write is what the next getter reads.
    /// </summary>
    public static class RegistryUtility
    {
        /// <summary>
        /// Returns the numeric UI language id that Office records for one major version. It checks
        /// the current user first and the local machine second, and returns null when neither gives
        /// a value.
        /// </summary>
        public static int? GetMSOfficeUILanguageByVersion(int version)
        {
            int? resultLangCode = null;
            // Version 16 gives Software\Microsoft\Office\16.0\Common\LanguageResources. The same
            // relative path is tried under both hives.
            var subKey = string.Format("Software\\Microsoft\\Office\\{0}.0\\Common\\LanguageResources",
                version);
            // current user
            try
            {
                using (var rootKey = Registry.CurrentUser.OpenSubKey(subKey))
                {
                    if (rootKey != null && rootKey.GetValue("UILanguage") != null)
                    {
                        // The direct (int) cast only succeeds for a DWORD value. A string value
                        // throws InvalidCastException, which the empty catch swallows, so the
                        // machine-wide lookup below still runs.
                        resultLangCode = (int)rootKey.GetValue("UILanguage");
                    }
                }
            }
            catch
            {
            }
            // A stored 0 is treated like a missing value and sends the lookup on to the local
            // machine. If that hive has nothing, the user-level 0 is returned rather than null. A
            // machine-level 0 also comes back as 0.
            if (!resultLangCode.HasValue || resultLangCode.Value == 0)
            {
                // application language - local machine
                try
                {
                    using (var rootKey = Registry.LocalMachine.OpenSubKey(subKey))
                    {
                        if (rootKey != null && rootKey.GetValue("UILanguage") != null)
                        {
                            resultLangCode = (int)rootKey.GetValue("UILanguage");
                        }
                    }
                }
                catch
                {
                }
            }
            return resultLangCode;
        }

        /// <summary>
        /// Reads the stored Office version number and casts it to OutlookVersion. The enum cast
        /// does not check that the number names a defined member, so an unknown number comes back
        /// as that raw enum value.
        /// </summary>
        public static OutlookVersion GetInstalledOutlookVersion(OutlookVersion defaultValue = OutlookVersion.Unsupported)
        {
            var result = defaultValue;
            try
            {
                // CreateSubKey opens the key with write access and creates it when it is missing.
                // Even this read therefore leaves an empty key behind on first use.
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        // Calling ToString before Convert.ToInt32 lets both a DWORD and numeric
                        // text such as "16" convert to the same number.
                        if (registryKey.GetValue("InstalledMsOfficeVersion") != null)
                            result = (OutlookVersion)Convert.ToInt32(registryKey.GetValue("InstalledMsOfficeVersion").ToString());
                    }
                }
            }
            catch (Exception)
            {
                // Unlike the other getters, a failure here yields Unsupported rather than the
                // caller's defaultValue.
                result = OutlookVersion.Unsupported;
            }

            return result;
        }


        /// <summary>
        /// Returns the stored brand code, or defaultValue when the value is absent or the key
        /// cannot be opened.
        /// </summary>
        public static int GetBrandCode(int defaultValue = 0)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        // The (int) cast accepts only a DWORD. A brand code stored as text throws
                        // InvalidCastException and falls back to defaultValue.
                        if (registryKey.GetValue("BrandCode") != null)
                            result = (int)registryKey.GetValue("BrandCode");
                    }
                }
            }
            catch (Exception)
            {
                 result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Returns the stored database path exactly as text. No check is made that the file or
        /// folder exists.
        /// </summary>
        public static string GetDbFilePath(string defaultValue = null)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("DbFilePath") != null)
                            result = registryKey.GetValue("DbFilePath").ToString();
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// None of the setters catch anything. A null value makes RegistryKey.SetValue throw
        /// ArgumentNullException, and any registry access error propagates to the caller.
        /// </summary>
        public static void SetDbFilePath(string value)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
            {
                if (registryKey != null)
                {
                    // A string argument is stored as REG_SZ, which GetDbFilePath reads back
                    // unchanged through ToString.
                    registryKey.SetValue("DbFilePath", value);
                }
            }
        }

        /// <summary>
        /// checks if defaultEncryptAttachment is set or UseDefaultPassword is set AND checked automatically OR default password has been set
        /// </summary>
        public static bool IsCryptAttachments()
        {
            // The item being composed is found through late-bound property reads on the running
            // Outlook application. The first source is the active inspector's CurrentItem. When
            // that is null, the code falls back to the active explorer's ActiveInlineResponse.
            var inspector = BindingUtil.GetProperty(OutlookApplication.GetApplication().NativeOutlookApplicationObject, "ActiveInspector");
            var currentItem = BindingUtil.GetProperty(inspector, "CurrentItem");
            if (currentItem == null)
            {
                // email in reading pane
                currentItem = BindingUtil.GetProperty(OutlookHelper.GetInstance().GetActiveExplorer(OutlookApplication.GetApplication().NativeOutlookApplicationObject), "ActiveInlineResponse");
            }
            // An explicit per-item attachment-encryption property wins outright. Once its ref flag
            // comes back true, its value is returned whether it is true or false, and the stored
            // settings are never consulted.
            bool evdezaCompanyEncryptAttachmentsSet = false;
            // With no current item, both the flag and the value stay false, so the decision falls
            // through to the checks below.
            bool evdezaCompanyEncryptAttachments = currentItem != null ? OutlookUserProperties.GetBoolUserProperty(currentItem, "EvdezaCompanyEncryptAttachments", ref evdezaCompanyEncryptAttachmentsSet) : false;
            if (evdezaCompanyEncryptAttachmentsSet)
            {
                return evdezaCompanyEncryptAttachments;
            }

            bool useDefaultPasswordSet = false;
            // The UseDefaultPassword property is read the same way, but only its value matters
            // here. The set flag is not used, so an absent property counts as false.
            bool useDefaultPassword = currentItem != null ? OutlookUserProperties.GetBoolUserProperty(currentItem, "UseDefaultPassword", ref useDefaultPasswordSet) : false;
            // Without an explicit choice, encryption applies when automatic encryption is on or
            // the item asks for the default password, and a password is also available from the
            // stored default or the item's email mapping. Evaluation short-circuits. With both
            // switches off, no password is looked up, and the mapping is consulted only when the
            // default is null or empty. Example: CryptDefault stored as "True", no item
            // properties, empty default and a mapped password gives true.
            return (GetEncryptAutomatically() || useDefaultPassword)
                    && (!string.IsNullOrEmpty(GetDefaultPassword())
                                               || !string.IsNullOrEmpty(EmailToPasswordMappingsHelper.Instance.GetEmailMappedPassword(currentItem)));
        }

        public static bool IsPasswordSetForCurrentItem()
        {
            // The current item is resolved exactly as in IsCryptAttachments, so both methods see
            // the same item.
            var inspector = BindingUtil.GetProperty(OutlookApplication.GetApplication().NativeOutlookApplicationObject, "ActiveInspector");
            var currentItem = BindingUtil.GetProperty(inspector, "CurrentItem");
            if (currentItem == null)
            {
                // email in reading pane
                currentItem = BindingUtil.GetProperty(OutlookHelper.GetInstance().GetActiveExplorer(OutlookApplication.GetApplication().NativeOutlookApplicationObject), "ActiveInlineResponse");
            }
            bool evdezaCompanyEncryptAttachmentsSet = false;
            // Only the explicit per-item property decides the result. Stored registry settings
            // play no part in this method.
            bool evdezaCompanyEncryptAttachments = currentItem != null ? OutlookUserProperties.GetBoolUserProperty(currentItem, "EvdezaCompanyEncryptAttachments", ref evdezaCompanyEncryptAttachmentsSet) : false;
            if (evdezaCompanyEncryptAttachmentsSet)
            {
                /// if attachement encryption is explicitly activated via send or app button
                /// we want to know if password has been set
                return evdezaCompanyEncryptAttachments;
            }
            /// return false in case of automatic encryption - in this case the password might be set manually
            return false;
        }

        /// <summary>
        /// The stored text is passed to SecurityUtil.DecryptString with the same fixed second
        /// argument SetDefaultPassword encrypts with. A missing value and a decryption that throws
        /// both yield defaultValue, and callers cannot tell the two apart.
        /// </summary>
        public static string GetDefaultPassword(string defaultValue = null)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("DefaultPassword") != null)
                            result = SecurityUtil.DecryptString(registryKey.GetValue("DefaultPassword").ToString(),"MailEncryption");
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// The registry holds only what EncryptString returns, never the value as passed in.
        /// GetDefaultPassword relies on the same fixed second argument, so the two methods must
        /// change together.
        /// </summary>
        public static void SetDefaultPassword(string value)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue("DefaultPassword", SecurityUtil.EncryptString(value, "MailEncryption"));
                }
            }
        }

        /// <summary>
        /// Reads whether the password should be shown after sending. Returns false unless the
        /// caller passes another default.
        /// </summary>
        public static bool GetShowPasswordAfterEmailSend(bool defaultValue = false)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        // Booleans round-trip through text. SetValue stores a bool as the string
                        // "True" or "False", which Convert.ToBoolean parses back. A DWORD written
                        // by other means also works, with any nonzero number read as true. Other
                        // text throws FormatException and gives defaultValue.
                        if (registryKey.GetValue("ShowPasswordAfterSend") != null)
                            result = Convert.ToBoolean(registryKey.GetValue("ShowPasswordAfterSend"));
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// SetValue stores the bool as REG_SZ "True" or "False", the form the matching getter
        /// parses.
        /// </summary>
        public static void SetShowPasswordAfterEmailSend(bool value)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue("ShowPasswordAfterSend", value);
                }
            }
        }

        /// <summary>
        /// Uses the same text-to-bool read as GetShowPasswordAfterEmailSend, under its own value
        /// name. It is independent of the after-send setting.
        /// </summary>
        public static bool GetShowPasswordOnPrint(bool defaultValue = false)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("ShowPasswordOnPrint") != null)
                            result = Convert.ToBoolean(registryKey.GetValue("ShowPasswordOnPrint"));
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Writes the print switch as "True" or "False" text.
        /// </summary>
        public static void SetShowPasswordOnPrint(bool value)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue("ShowPasswordOnPrint", value);
                }
            }
        }

        /// <summary>
        /// On a fresh profile with no stored value, this returns false unless the caller supplies
        /// another default.
        /// </summary>
        public static bool GetAskForPasswordBeforeEmailSend(bool defaultValue = false)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("AskForPasswordBeforeEmailSend") != null)
                            result = Convert.ToBoolean(registryKey.GetValue("AskForPasswordBeforeEmailSend"));
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Writes the switch as text, so GetAskForPasswordBeforeEmailSend reads back exactly the
        /// bool given here.
        /// </summary>
        public static void SetAskForPasswordBeforeEmailSend(bool value)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue("AskForPasswordBeforeEmailSend", value);
                }
            }
        }

        /// <summary>
        /// Returns the add-in's own stored language string, which is separate from the numeric id
        /// read by GetMSOfficeUILanguageByVersion. No format is checked, so whatever text was
        /// stored comes back.
        /// </summary>
        public static string GetLanguage(string defaultValue = null)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("RegistryLanguage") != null)
                            result = registryKey.GetValue("RegistryLanguage").ToString();
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// The try/catch only rethrows, so failures reach the caller just as they do from the
        /// unguarded setters.
        /// </summary>
        public static void SetLanguage(string value)
        {
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        registryKey.SetValue("RegistryLanguage", value);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// License key, license status and validity-check date are all stored encrypted, like the
        /// default password. Each getter returns defaultValue both when the value is absent and
        /// when decryption throws.
        /// </summary>
        public static string GetLicenseKey(string defaultValue = null)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("RegistryLicenseKey") != null)
                            result = SecurityUtil.DecryptString(registryKey.GetValue("RegistryLicenseKey").ToString(),"MailEncryption");
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Stores EncryptString's output. GetLicenseKey reads it back through DecryptString with
        /// the same fixed second argument.
        /// </summary>
        public static void SetLicenseKey(string value)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue("RegistryLicenseKey", SecurityUtil.EncryptString(value,"MailEncryption"));
                }
            }
        }

        /// <summary>
        /// The email address is stored and read as plain text, unlike the encrypted license values
        /// around it.
        /// </summary>
        public static string GetEmail(string defaultValue = null)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("RegistryEmail") != null)
                            result = registryKey.GetValue("RegistryEmail").ToString();
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// As with SetLanguage, the catch only rethrows, so a null value or a registry error
        /// reaches the caller.
        /// </summary>
        public static void SetEmail(string value)
        {
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        registryKey.SetValue("RegistryEmail", value);
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// The decrypted status text is returned as stored. Nothing here compares it against
        /// expected status words.
        /// </summary>
        public static string GetLicenseStatus(string defaultValue = null)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("RegistryLicenseStatus") != null)
                            result = SecurityUtil.DecryptString(registryKey.GetValue("RegistryLicenseStatus").ToString(),"MailEncryption");
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Encrypts the status text with the same fixed argument that GetLicenseStatus uses to
        /// decrypt it.
        /// </summary>
        public static void SetLicenseStatus(string value)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue("RegistryLicenseStatus", SecurityUtil.EncryptString(value, "MailEncryption"));
                }
            }
        }

        /// <summary>
        /// The check date comes back as the decrypted string, not as a DateTime. Any parsing is
        /// left to the code that calls this method.
        /// </summary>
        public static string GetLicenseValidityCheckDate(string defaultValue = null)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("RegistryLicenseValidityCheckDate") != null)
                            result = SecurityUtil.DecryptString(registryKey.GetValue("RegistryLicenseValidityCheckDate").ToString(), "MailEncryption");
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// regCodeIdDateString is encrypted and stored exactly as given. No date format is enforced
        /// on the way in.
        /// </summary>
        public static void SetLicenseValidityCheckDate(string regCodeIdDateString)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue("RegistryLicenseValidityCheckDate", SecurityUtil.EncryptString(regCodeIdDateString, "MailEncryption"));
                }
            }
        }

        /// <summary>
        /// Backs the automatic-encryption switch that IsCryptAttachments consults. It is stored
        /// under the value name CryptDefault, so renaming this method does not move the stored
        /// setting.
        /// </summary>
        public static bool GetEncryptAutomatically(bool defaultValue = false)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("CryptDefault") != null)
                            result = Convert.ToBoolean(registryKey.GetValue("CryptDefault"));
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Writes CryptDefault as "True" or "False" text. The next IsCryptAttachments call sees the
        /// new value because nothing is cached.
        /// </summary>
        public static void SetEncryptAutomatically(bool value)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue("CryptDefault", value);
                }
            }
        }

        /// <summary>
        /// Read with the same text-to-bool conversion as the other switches. Returns false when the
        /// value is unset.
        /// </summary>
        public static bool GetLogDefault(bool defaultValue = false)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("LogDefault") != null)
                            result = Convert.ToBoolean(registryKey.GetValue("LogDefault"));
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        public static void SetLogDefault(bool value)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue("LogDefault", value);
                }
            }
        }

        /// <summary>
        /// EncryptAttachmentsWithoutContainer, EncryptAttachmentsIntoOneZip and
        /// EncryptAttachmentsIntoOnePdf are three separate values. Nothing in this class keeps them
        /// mutually exclusive, so more than one can read true.
        /// </summary>
        public static bool GetEncryptAttachmentsWithoutContainer(bool defaultValue = false)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("EncryptAttachmentsWithoutContainer") != null)
                            result = Convert.ToBoolean(registryKey.GetValue("EncryptAttachmentsWithoutContainer"));
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Writing this switch leaves the one-zip and one-pdf switches untouched.
        /// </summary>
        public static void SetEncryptAttachmentsWithoutContainer(bool value)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue("EncryptAttachmentsWithoutContainer", value);
                }
            }
        }

        /// <summary>
        /// Reads the one-zip attachment switch independently of its two sibling attachment options.
        /// </summary>
        public static bool GetEncryptAttachmentsIntoOneZip(bool defaultValue = false)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("EncryptAttachmentsIntoOneZip") != null)
                            result = Convert.ToBoolean(registryKey.GetValue("EncryptAttachmentsIntoOneZip"));
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        public static void SetEncryptAttachmentsIntoOneZip(bool value)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue("EncryptAttachmentsIntoOneZip", value);
                }
            }
        }

        /// <summary>
        /// Reads the one-pdf attachment switch. A missing value or unparseable text gives
        /// defaultValue.
        /// </summary>
        public static bool GetEncryptAttachmentsIntoOnePdf(bool defaultValue = false)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("EncryptAttachmentsIntoOnePdf") != null)
                            result = Convert.ToBoolean(registryKey.GetValue("EncryptAttachmentsIntoOnePdf"));
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        public static void SetEncryptAttachmentsIntoOnePdf(bool value)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue("EncryptAttachmentsIntoOnePdf", value);
                }
            }
        }

        /// <summary>
        /// Reads whether the body goes into a PDF. This is independent of the attachment container
        /// switches above.
        /// </summary>
        public static bool GetEncryptEmailBodyAsPdf(bool defaultValue = false)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("EncryptEmailBodyAsPdf") != null)
                            result = Convert.ToBoolean(registryKey.GetValue("EncryptEmailBodyAsPdf"));
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        public static void SetEncryptEmailBodyAsPdf(bool value)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue("EncryptEmailBodyAsPdf", value);
                }
            }
        }

        /// <summary>
        /// DoNotIncludeCover, IncludeCoverAsFirstPage and IncludeCoverAsLastPage are stored
        /// separately. No code here keeps them consistent, so all three can read true at once.
        /// </summary>
        public static bool GetDoNotIncludeCover(bool defaultValue = false)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("DoNotIncludeCover") != null)
                            result = Convert.ToBoolean(registryKey.GetValue("DoNotIncludeCover"));
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        public static void SetDoNotIncludeCover(bool value)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue("DoNotIncludeCover", value);
                }
            }
        }

        /// <summary>
        /// Reads the first-page cover switch, with false unless the caller passes another default.
        /// </summary>
        public static bool GetIncludeCoverAsFirstPage(bool defaultValue = false)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("IncludeCoverAsFirstPage") != null)
                            result = Convert.ToBoolean(registryKey.GetValue("IncludeCoverAsFirstPage"));
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        public static void SetIncludeCoverAsFirstPage(bool value)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue("IncludeCoverAsFirstPage", value);
                }
            }
        }

        /// <summary>
        /// Reads the last-page cover switch. It is stored alongside, but independently of, the
        /// first-page switch.
        /// </summary>
        public static bool GetIncludeCoverAsLastPage(bool defaultValue = false)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("IncludeCoverAsLastPage") != null)
                            result = Convert.ToBoolean(registryKey.GetValue("IncludeCoverAsLastPage"));
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        public static void SetIncludeCoverAsLastPage(bool value)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue("IncludeCoverAsLastPage", value);
                }
            }
        }

        /// <summary>
        /// Stores the given string under the value name EmailToPasswordMappings. No check is made
        /// that the location it names exists.
        /// </summary>
        public static void SetEmailToPasswordMappingsPath(string value)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue("EmailToPasswordMappings", value);
                }
            }
        }

        /// <summary>
        /// Reads back the same EmailToPasswordMappings value as plain text, or defaultValue when it
        /// is absent.
        /// </summary>
        public static string GetEmailToPasswordMappingsPath(string defaultValue = null)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("EmailToPasswordMappings") != null)
                            result = registryKey.GetValue("EmailToPasswordMappings").ToString();
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// The template texts (body, footer and container PDF) are plain REG_SZ strings. Line
        /// breaks inside the text are kept, because a REG_SZ value can hold them.
        /// </summary>
        public static void SetDefaultEvdezaEmailBodyText(string value)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue("DefaultEvdezaEmailBodyText", value);
                }
            }
        }
        /// <summary>
        /// Returns the stored body text exactly as written, or defaultValue when the value is
        /// absent.
        /// </summary>
        public static string GetDefaultEvdezaEmailBodyText(string defaultValue = null)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("DefaultEvdezaEmailBodyText") != null)
                            result = registryKey.GetValue("DefaultEvdezaEmailBodyText").ToString();
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Stores the footer text unencrypted, under its own value name.
        /// </summary>
        public static void SetDefaultEmailFooterText(string value)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue("DefaultEmailFooterText", value);
                }
            }
        }

        /// <summary>
        /// Returns the stored footer text, or defaultValue when it is missing or cannot be read.
        /// </summary>
        public static string GetDefaultEmailFooterText(string defaultValue = null)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("DefaultEmailFooterText") != null)
                            result = registryKey.GetValue("DefaultEmailFooterText").ToString();
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        public static void SetDefaultContainerPDFText(string value)
        {
            using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
            {
                if (registryKey != null)
                {
                    registryKey.SetValue("DefaultContainerPDFText", value);
                }
            }
        }

        /// <summary>
        /// Returns the stored container PDF text, or defaultValue when it is missing or cannot be
        /// read.
        /// </summary>
        public static string GetDefaultContainerPDFText(string defaultValue = null)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("DefaultContainerPDFText") != null)
                            result = registryKey.GetValue("DefaultContainerPDFText").ToString();
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }
        /// <summary>
        /// The password-requirement settings use hyphenated value names. No setter for them exists
        /// in this class, so they must be written to the registry some other way. This switch gates
        /// the individual character-class flags below only insofar as callers check it first.
        /// </summary>
        public static bool IsPasswordRequirementsEnabled(bool defaultValue = false)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("pwd-requirements-enabled") != null)
                            result = Convert.ToBoolean(registryKey.GetValue("pwd-requirements-enabled"));
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }
        /// <summary>
        /// Reads the punctuation flag with the usual text-to-bool conversion. An unset value reads
        /// as false.
        /// </summary>
        public static bool IsPasswordRequirementsPunctuationsEnabled(bool defaultValue = false)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("pwd-requirements-punctuations") != null)
                            result = Convert.ToBoolean(registryKey.GetValue("pwd-requirements-punctuations"));
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Reads the digit flag. A DWORD 1 or the text "True" both give true.
        /// </summary>
        public static bool IsPasswordRequirementsNumbersEnabled(bool defaultValue = false)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("pwd-requirements-numbers") != null)
                            result = Convert.ToBoolean(registryKey.GetValue("pwd-requirements-numbers"));
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }
            return result;
        }

        /// <summary>
        /// Reads the lower-case flag from the pwd-requirements-lowercase value.
        /// </summary>
        public static bool IsPasswordRequirementsLowerCasEnabled(bool defaultValue = false)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("pwd-requirements-lowercase") != null)
                            result = Convert.ToBoolean(registryKey.GetValue("pwd-requirements-lowercase"));
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// Reads the upper-case flag from the pwd-requirements-uppercase value.
        /// </summary>
        public static bool IsPasswordRequirementsUpperCasEnabled(bool defaultValue = false)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("pwd-requirements-uppercase") != null)
                            result = Convert.ToBoolean(registryKey.GetValue("pwd-requirements-uppercase"));
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }

        /// <summary>
        /// The minimum length defaults to 8 when unset. Convert.ToInt32 accepts a DWORD or numeric
        /// text such as "12". Non-numeric text, or a number beyond the Int32 range, throws and
        /// gives the default. No lower bound is enforced, so 0 or a negative number is returned as
        /// stored.
        /// </summary>
        public static int GetPasswordRequirementsMinLength(int defaultValue = 8)
        {
            var result = defaultValue;
            try
            {
                using (var registryKey = Registry.CurrentUser.CreateSubKey("Software\\Evdeza.Email\\Mail Encryption"))
                {
                    if (registryKey != null)
                    {
                        if (registryKey.GetValue("pwd-requirements-min-len") != null)
                            result = Convert.ToInt32(registryKey.GetValue("pwd-requirements-min-len"));
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }

            return result;
        }
    }
}
