/*
 * Reads and writes the add-in's per-user settings as named values under one HKEY_CURRENT_USER
 * registry key, encrypting passwords, project names and registration data through Security before
 * storing them. The registry getters return their defaultValue when the value is missing or any
 * step throws, while the setters let exceptions propagate. On top of these accessors sit
 * decisions: whether the current mail item should have its attachments encrypted, which stored
 * passwords are offered by project name, whether the trial window is still open, and whether a
 * registration code passes the check.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace evdeza.company.outlook.addin.shared
{
    public static class Preferences
    {
        /// <summary>
        /// A user property on the current item decides first; only when the item has none does the
        /// answer fall back to the registry settings.
        /// </summary>
        public static bool IsCryptAttachments()
        {
            object activeInspector = BindingHelper.GetProperty(OutlookApplication.GetApplication().NativeOutlookApplicationObject, "ActiveInspector");
            object currentItem = BindingHelper.GetProperty(activeInspector, "CurrentItem");
            // With no item in the active inspector, the inline reply in the active explorer is
            // used; GetActiveExplorer throws AddinException when there is no explorer, and that is
            // not caught here.
            if(currentItem == null)
            {
                currentItem = BindingHelper.GetProperty(evdeza.company.outlook.addin.bo.OutlookHelper.GetInstance().GetActiveExplorer(OutlookApplication.GetApplication().NativeOutlookApplicationObject), "ActiveInlineResponse");
            }
            bool hasUserProperty = false;
            // hasUserProperty is set by reference, telling an absent property apart from one set
            // to false; with no item at all it stays false.
            bool value = currentItem != null ? UserProperties.GetBoolUserProperty(currentItem, "EvdezaCompanyEncryptAttachments", ref hasUserProperty) : false;
            if (hasUserProperty) return value;
            // Registry fallback needs both the default flag and at least one stored password, e.g.
            // CryptDefault true with no saved passwords gives false; LoadPasswordSpeedDials reads
            // all nine slots on each call.
            return Preferences.GetCryptDefault() && Preferences.LoadPasswordSpeedDials().Count > 0;
        }

        /// <summary>
        /// Uses the same item lookup as IsCryptAttachments but has no registry fallback: an item
        /// without the user property gives false.
        /// </summary>
        public static bool IsPasswordSetForCurrentItem()
        {
            object activeInspector = BindingHelper.GetProperty(OutlookApplication.GetApplication().NativeOutlookApplicationObject, "ActiveInspector");
            object currentItem = BindingHelper.GetProperty(activeInspector, "CurrentItem");
            if (currentItem == null)
            {
                currentItem = BindingHelper.GetProperty(evdeza.company.outlook.addin.bo.OutlookHelper.GetInstance().GetActiveExplorer(OutlookApplication.GetApplication().NativeOutlookApplicationObject), "ActiveInlineResponse");
            }
            bool hasUserProperty = false;
            bool value = currentItem != null ? UserProperties.GetBoolUserProperty(currentItem, "EvdezaCompanyEncryptAttachments", ref hasUserProperty) : false;
            if (hasUserProperty)
            {
                return value;
            }
            return (false);
        }

        /// <summary>
        /// Scans the fixed slots 1 to 9, skipping any whose password is empty or unreadable. A slot
        /// without a project name is keyed "Project N"; when two slots share a name the later slot
        /// overwrites the earlier, e.g. slots 2 and 5 both named "Alpha" keep only slot 5's
        /// password.
        /// </summary>
        public static Dictionary<string, string> LoadPasswordSpeedDials()
        {
            Dictionary<string, string> passwordsList = new Dictionary<string, string>();
            for (int i = 1; i <= 9; i++)
            {
                string pass = Preferences.GetPassword(i);
                if (!string.IsNullOrEmpty(pass))
                {
                    string projectName = Preferences.GetProjectNameRemarks(i);
                    if (string.IsNullOrEmpty(projectName))
                    {
                        projectName = "Project " + i.ToString();
                    }
                    passwordsList[projectName] = pass;
                }
            }
            return passwordsList;
        }

        /// <summary>
        /// Stored encrypted; a value that makes decryption throw lands in the catch and yields
        /// defaultValue, the same as a missing value.
        /// </summary>
        public static string GetInvalidRegCodeDate(string defaultValue = null)
        {
            string result = defaultValue;
            try
            {
                // CreateSubKey opens the key and creates it when absent, so even a read leaves the
                // key in place on first run.
                using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (myKey != null)
                    {
                        // The value is fetched once to test for presence and again to decrypt;
                        // when it is missing, result keeps defaultValue and no decryption runs.
                        if (myKey.GetValue("InvalidRegCodeDate") != null)
                            result = Security.DecryptString(myKey.GetValue("InvalidRegCodeDate").ToString(), "MailEncryption");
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
        /// Overwrites any earlier value; the text is read back through GetInvalidRegCodeDate, which
        /// IsTrialPeriod parses as a date.
        /// </summary>
        public static void SetInvalidRegCodeDate(string regCodeInvalidDateString)
        {
            using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
            {
                if (myKey != null)
                {
                    myKey.SetValue("InvalidRegCodeDate", Security.EncryptString(regCodeInvalidDateString, "MailEncryption"));
                }
            }
        }

        /// <summary>
        /// Returns the decrypted value or defaultValue; the second argument to DecryptString
        /// matches the one SetRegCodeLastOnlineCheckDate encrypts with.
        /// </summary>
        public static string GetRegCodeLastOnlineCheckDate(string defaultValue = null)
        {
            string result = defaultValue;
            try
            {
                using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (myKey != null)
                    {
                        if (myKey.GetValue("RegCodeOnlineCheckDate") != null)
                            result = Security.DecryptString(myKey.GetValue("RegCodeOnlineCheckDate").ToString(), "MailEncryption");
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
        /// Stores the caller's string encrypted; no date format is checked here.
        /// </summary>
        public static void SetRegCodeLastOnlineCheckDate(string regCodeIdDateString)
        {
            using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
            {
                if (myKey != null)
                {
                    myKey.SetValue("RegCodeOnlineCheckDate", Security.EncryptString(regCodeIdDateString, "MailEncryption"));
                }
            }
        }

        /// <summary>
        /// Encrypted like the other registration values; absence and any exception both give
        /// defaultValue.
        /// </summary>
        public static string GetRegCodeId(string defaultValue = null)
        {
            string result = defaultValue;
            try
            {
                using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (myKey != null)
                    {
                        if (myKey.GetValue("RegCodeId") != null)
                            result = Security.DecryptString(myKey.GetValue("RegCodeId").ToString(), "MailEncryption");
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
        /// Overwrites the single RegCodeId value, encrypted with the same argument GetRegCodeId
        /// decrypts with.
        /// </summary>
        public static void SetRegCodeId(string regCodeId)
        {
            using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
            {
                if (myKey != null)
                {
                    myKey.SetValue("RegCodeId", Security.EncryptString(regCodeId, "MailEncryption"));
                }
            }
        }

        /// <summary>
        /// A bool passed to SetValue is stored as the text "True" or "False", which
        /// Convert.ToBoolean parses back; any other stored text throws inside the try and returns
        /// defaultValue.
        /// </summary>
        public static bool GetCryptDefault(bool defaultValue = false)
        {
            bool result = defaultValue;
            try
            {
                using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (myKey != null)
                    {
                        if (myKey.GetValue("CryptDefault") != null)
                            result = Convert.ToBoolean(myKey.GetValue("CryptDefault"));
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
        /// Passing a bool makes RegistryKey.SetValue store its ToString text as a string value, the
        /// form GetCryptDefault reads.
        /// </summary>
        public static void SetCryptDefault(bool value)
        {
            using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
            {
                if (myKey != null)
                {
                    myKey.SetValue("CryptDefault", value);
                }
            }
        }

        /// <summary>
        /// Same read pattern as GetCryptDefault, for the LogDefault value.
        /// </summary>
        public static bool GetLogDefault(bool defaultValue = false)
        {
            bool result = defaultValue;
            try
            {
                using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (myKey != null)
                    {
                        if (myKey.GetValue("LogDefault") != null)
                            result = Convert.ToBoolean(myKey.GetValue("LogDefault"));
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
        /// Writes the flag as text like SetCryptDefault, so GetLogDefault can parse it.
        /// </summary>
        public static void SetLogDefault(bool value)
        {
            using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
            {
                if (myKey != null)
                {
                    myKey.SetValue("LogDefault", value);
                }
            }
        }

        /// <summary>
        /// Value names are built from the slot number, e.g. i = 3 reads CryptPassword3; SetPassword
        /// writes the same name, so both must keep the same format.
        /// </summary>
        public static string GetPassword(int i, string defaultValue = null)
        {
            string result = defaultValue;
            try
            {
                using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (myKey != null)
                    {
                        // The value name is formatted twice, once for the presence test and once
                        // for the read, and both must match.
                        if (myKey.GetValue(string.Format("CryptPassword{0}", i)) != null)
                            result = Security.DecryptString(myKey.GetValue(string.Format("CryptPassword{0}", i)).ToString(), "MailEncryption");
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
        /// Uses the same slot numbering as GetPassword; LoadPasswordSpeedDials pairs the two by
        /// index.
        /// </summary>
        public static string GetProjectNameRemarks(int i, string defaultValue = null)
        {
            string result = defaultValue;
            try
            {
                using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (myKey != null)
                    {
                        if (myKey.GetValue(string.Format("CryptProjectNameRemarks{0}", i)) != null)
                            result = Security.DecryptString(myKey.GetValue(string.Format("CryptProjectNameRemarks{0}", i)).ToString(), "MailEncryption");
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
        /// Argument order is value then slot, the reverse of GetPassword's slot-first signature.
        /// </summary>
        public static void SetPassword(string value, int i)
        {
            using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
            {
                if (myKey != null)
                {
                    myKey.SetValue(string.Format("CryptPassword{0}", i.ToString()), Security.EncryptString(value, "MailEncryption"));
                }
            }
        }

        /// <summary>
        /// Also value then slot; the name text is encrypted before storing, like the password.
        /// </summary>
        public static void SetProjectNameRemarks(string value, int i)
        {
            using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
            {
                if (myKey != null)
                {
                    myKey.SetValue(string.Format("CryptProjectNameRemarks{0}", i.ToString()), Security.EncryptString(value, "MailEncryption"));
                }
            }
        }

        /// <summary>
        /// Encrypts with "MailEncryption2" rather than the "MailEncryption" argument used for the
        /// other encrypted values; GetRegCode decrypts with the same argument, and the two must
        /// stay matched.
        /// </summary>
        public static void SetRegCode(string value)
        {
            using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
            {
                if (myKey != null)
                {
                    myKey.SetValue("RegCode", Security.EncryptString(value, "MailEncryption2"));
                }
            }
        }

        /// <summary>
        /// Any exception, such as from decryption, returns defaultValue; IsAddInRegistred passes
        /// null here, so an absent code fails validation.
        /// </summary>
        public static string GetRegCode(string defaultValue = null)
        {
            string result = defaultValue;
            try
            {
                using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (myKey != null)
                    {
                        if (myKey.GetValue("RegCode") != null)
                            result = Security.DecryptString(myKey.GetValue("RegCode").ToString(), "MailEncryption2");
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
        /// Absent or unparsable values give defaultValue, which is false unless the caller passes
        /// true.
        /// </summary>
        public static bool GetEncryptEmailBodyAsPdf(bool defaultValue = false)
        {
            bool result = defaultValue;
            try
            {
                using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (myKey != null)
                    {
                        if (myKey.GetValue("EncryptEmailBodyAsPdf") != null)
                            result = Convert.ToBoolean(myKey.GetValue("EncryptEmailBodyAsPdf"));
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
        /// Written as True/False text and read back by GetEncryptEmailBodyAsPdf.
        /// </summary>
        public static void SetEncryptEmailBodyAsPdf(bool value)
        {
            using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
            {
                if (myKey != null)
                {
                    myKey.SetValue("EncryptEmailBodyAsPdf", value);
                }
            }
        }

        /// <summary>
        /// Same flag reading as GetEncryptEmailBodyAsPdf, under its own value name.
        /// </summary>
        public static bool GetEncryptAttachmentsIntoOnePdf(bool defaultValue = false)
        {
            bool result = defaultValue;
            try
            {
                using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (myKey != null)
                    {
                        if (myKey.GetValue("EncryptAttachmentsIntoOnePdf") != null)
                            result = Convert.ToBoolean(myKey.GetValue("EncryptAttachmentsIntoOnePdf"));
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
        /// Overwrites the previous flag; there is no exception handling, so registry errors reach
        /// the caller.
        /// </summary>
        public static void SetEncryptAttachmentsIntoOnePdf(bool value)
        {
            using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
            {
                if (myKey != null)
                {
                    myKey.SetValue("EncryptAttachmentsIntoOnePdf", value);
                }
            }
        }

        /// <summary>
        /// The stored date is treated as day zero of a 60-day window; a missing or unparsable date
        /// means the window is closed.
        /// </summary>
        public static bool IsTrialPeriod()
        {
            try
            {
                // Passing "" as the default lets a missing value and an unreadable one both reach
                // the IsNullOrEmpty check and return false.
                string _regCodeInvalidDateString = Preferences.GetInvalidRegCodeDate("");
                if (string.IsNullOrEmpty(_regCodeInvalidDateString))
                {
                    return false;
                }
                DateTime _firstUsage = Convert.ToDateTime(_regCodeInvalidDateString);
                // Whole days since the stored date decide: 30 days ago gives 30 and true, exactly
                // 60 is still true, 61 is false; a future date gives negative days and so true.
                // Convert.ToDateTime uses the current culture, so the stored text must be parsable
                // in it.
                int daysFromFirstUsage = (DateTime.Now - _firstUsage).Days;

                if (daysFromFirstUsage > 60)
                {
                    return false;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True only when the decrypted stored code passes IsValidRegCode; a missing or unreadable
        /// code comes back null and fails.
        /// </summary>
        public static bool IsAddInRegistred()
        {
            string _regCode = Preferences.GetRegCode(null);
            bool _isValidCode = IsValidRegCode(_regCode);
            return _isValidCode;
        }

        /// <summary>
        /// Accepts any non-empty code that contains "et42x" anywhere; IndexOf here is
        /// case-sensitive, and null or "" gives false.
        /// </summary>
        public static bool IsValidRegCode(string regCode)
        {
            return (!string.IsNullOrEmpty(regCode) && regCode.IndexOf("et42x") != -1);
        }

        /// <summary>
        /// Read from the value name ShowPasswordAfterSend, which differs from the method name; the
        /// setter writes the same name.
        /// </summary>
        public static bool GetShowPasswordAfterEmailSend(bool defaultValue = false)
        {
            bool result = defaultValue;
            try
            {
                using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (myKey != null)
                    {
                        if (myKey.GetValue("ShowPasswordAfterSend") != null)
                            result = Convert.ToBoolean(myKey.GetValue("ShowPasswordAfterSend"));
                    }
                }
            }
            catch (Exception)
            {
                result = defaultValue;
            }
            return result;
        }

        public static void SetShowPasswordAfterEmailSend(bool value)
        {
            using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
            {
                if (myKey != null)
                {
                    myKey.SetValue("ShowPasswordAfterSend", value);
                }
            }
        }

        /// <summary>
        /// Same flag pattern, false by default when absent.
        /// </summary>
        public static bool GetAskForPasswordBeforeEmailSend(bool defaultValue = false)
        {
            bool result = defaultValue;
            try
            {
                using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (myKey != null)
                    {
                        if (myKey.GetValue("AskForPasswordBeforeEmailSend") != null)
                            result = Convert.ToBoolean(myKey.GetValue("AskForPasswordBeforeEmailSend"));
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
        /// Writes AskForPasswordBeforeEmailSend as True/False text.
        /// </summary>
        public static void SetAskForPasswordBeforeEmailSend(bool value)
        {
            using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
            {
                if (myKey != null)
                {
                    myKey.SetValue("AskForPasswordBeforeEmailSend", value);
                }
            }
        }

        /// <summary>
        /// Stored as plain text, unlike the passwords; passing null makes SetValue throw
        /// ArgumentNullException, which is not caught.
        /// </summary>
        public static void SetEmailToPasswordMappingsPath(string value)
        {
            using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
            {
                if (myKey != null)
                {
                    myKey.SetValue("EmailToPasswordMappings", value);
                }
            }
        }

        /// <summary>
        /// Returns the stored text through ToString, or defaultValue when absent or on error.
        /// </summary>
        public static string GetEmailToPasswordMappingsPath(string defaultValue = null)
        {
            string result = defaultValue;
            try
            {
                using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (myKey != null)
                    {
                        if (myKey.GetValue("EmailToPasswordMappings") != null)
                            result = myKey.GetValue("EmailToPasswordMappings").ToString();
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
        /// Plain-text value like the mappings path; an empty string is stored as is.
        /// </summary>
        public static void SetDefaultEmailFooterText(string value)
        {
            using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
            {
                if (myKey != null)
                {
                    myKey.SetValue("DefaultEmailFooterText", value);
                }
            }
        }

        /// <summary>
        /// The stored text is returned without decryption, since the setter writes it plain.
        /// </summary>
        public static string GetDefaultEmailFooterText(string defaultValue = null)
        {
            string result = defaultValue;
            try
            {
                using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (myKey != null)
                    {
                        if (myKey.GetValue("DefaultEmailFooterText") != null)
                            result = myKey.GetValue("DefaultEmailFooterText").ToString();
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
        /// Plain-text value, read back by GetDefaultContainerPDFText.
        /// </summary>
        public static void SetDefaultContainerPDFText(string value)
        {
            using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
            {
                if (myKey != null)
                {
                    myKey.SetValue("DefaultContainerPDFText", value);
                }
            }
        }

        /// <summary>
        /// Same read pattern as GetDefaultEmailFooterText, for the container text.
        /// </summary>
        public static string GetDefaultContainerPDFText(string defaultValue = null)
        {
            string result = defaultValue;
            try
            {
                using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (myKey != null)
                    {
                        if (myKey.GetValue("DefaultContainerPDFText") != null)
                            result = myKey.GetValue("DefaultContainerPDFText").ToString();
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
        /// The password-requirement options use pwd-requirements-* value names; each flag falls
        /// back to defaultValue, false unless passed, when absent or unparsable.
        /// </summary>
        public static bool IsPasswordRequirementsEnabled(bool defaultValue = false)
        {
            bool result = defaultValue;
            try
            {
                using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (myKey != null)
                    {
                        if (myKey.GetValue("pwd-requirements-enabled") != null)
                            result = Convert.ToBoolean(myKey.GetValue("pwd-requirements-enabled"));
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
        /// Same pattern for the punctuation requirement flag.
        /// </summary>
        public static bool IsPasswordRequirementsPunctuationsEnabled(bool defaultValue = false)
        {
            bool result = defaultValue;
            try
            {
                using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (myKey != null)
                    {
                        if (myKey.GetValue("pwd-requirements-punctuations") != null)
                            result = Convert.ToBoolean(myKey.GetValue("pwd-requirements-punctuations"));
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
        /// Same pattern for the digit requirement flag.
        /// </summary>
        public static bool IsPasswordRequirementsNumbersEnabled(bool defaultValue = false)
        {
            bool result = defaultValue;
            try
            {
                using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (myKey != null)
                    {
                        if (myKey.GetValue("pwd-requirements-numbers") != null)
                            result = Convert.ToBoolean(myKey.GetValue("pwd-requirements-numbers"));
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
        /// Same pattern for the lower-case requirement flag.
        /// </summary>
        public static bool IsPasswordRequirementsLowerCasEnabled(bool defaultValue = false)
        {
            bool result = defaultValue;
            try
            {
                using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (myKey != null)
                    {
                        if (myKey.GetValue("pwd-requirements-lowercase") != null)
                            result = Convert.ToBoolean(myKey.GetValue("pwd-requirements-lowercase"));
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
        /// Same pattern for the upper-case requirement flag.
        /// </summary>
        public static bool IsPasswordRequirementsUpperCasEnabled(bool defaultValue = false)
        {
            bool result = defaultValue;
            try
            {
                using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (myKey != null)
                    {
                        if (myKey.GetValue("pwd-requirements-uppercase") != null)
                            result = Convert.ToBoolean(myKey.GetValue("pwd-requirements-uppercase"));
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
        /// Defaults to 8 when absent. Convert.ToInt32 accepts both a DWORD value and numeric text
        /// such as "12"; non-numeric text throws and yields defaultValue.
        /// </summary>
        public static int GetPasswordRequirementsMinLength(int defaultValue = 8)
        {
            int result = defaultValue;
            try
            {
                using (RegistryKey myKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (myKey != null)
                    {
                        if (myKey.GetValue("pwd-requirements-min-len") != null)
                            result = Convert.ToInt32(myKey.GetValue("pwd-requirements-min-len"));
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
