using System;
using System.Collections.Generic;
using Microsoft.Win32;
using shared;

namespace evdeza.company.outlook.addin.shared
{
    /// <summary>
    /// This Class is used for storing properties of Outlook Items in the registry.
    /// </summary>
    internal static class RegistryProperties
    {
        public const string RegistryPropertiesFormat = "regprop_{0}_{1}_{2}";
        public const string RegistryPropertiesDateFormat = "yyMMdd";

        /// <summary>
        /// This proc is used for making a register key value based on hash code of Outlook item. Then this process use when readding enevdeza email.
        /// </summary>
        /// <param name="outlookObject">A Outlook Item. Only MailItems mostly.</param>
        /// <param name="propName"></param>
        /// <param name="value"></param>
        public static void PutStringRegistryProperty(object outlookObject, string propName, string value)
        {
            try
            {
                using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (regKey!=null)
                    {
                        regKey.SetValue(string.Format(RegistryPropertiesFormat, DateTime.Now.ToString(RegistryPropertiesDateFormat),  outlookObject.GetHashCode(), propName), value);
                    }
                }

                CleanupOldRegistryEntries();
            }
            catch (Exception ex)
            {
                ErrorHandler.ShowError(ex);
            }
        }

        /// <summary>
        /// A get method for reviewing a old enevdeza email. This process tries to make old register key and returns a value.
        /// </summary>
        /// <param name="outlookObject">A Outlook Item that is to be used for generating hash code.</param>
        /// <param name="propName"></param>
        /// <param name="isExist">This parameter returns flag that a register key exists or not.</param>
        /// <returns>A string value of a register key.</returns>
        public static string GetStringRegistryProperty(object outlookObject, string propName, ref bool isExist)
        {
            string val = string.Empty;
            isExist = false;

            try
            {
                using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (regKey != null)
                    {
                        
                        if (regKey.GetValue(string.Format(RegistryPropertiesFormat, DateTime.Now.ToString(RegistryPropertiesDateFormat), outlookObject.GetHashCode(), propName)) != null)
                        {
                            isExist = true;

                            object regVal = regKey.GetValue(string.Format(RegistryPropertiesFormat, DateTime.Now.ToString(RegistryPropertiesDateFormat), outlookObject.GetHashCode(), propName));
                            if (regVal != null)
                            {
                                val = Convert.ToString(regVal);
                            }
                        }
                    }
                }

                CleanupOldRegistryEntries();
            }

            catch (Exception ex)
            {
                ErrorHandler.ShowError(ex);
            }

            return val;
        }

        /// <summary>
        /// This proc is used for making a register key value based on hash code of Outlook item. Then this process use when readding enevdeza email.
        /// </summary>
        /// <param name="outlookObject">A Outlook Item. Only MailItems mostly.</param>
        /// <param name="propName"></param>
        /// <param name="value"></param>
        public static void PutBoolRegistryProperty(object outlookObject, string propName, bool value)
        {
            try
            {
                using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (regKey != null)
                    {
                        regKey.SetValue(string.Format(RegistryPropertiesFormat, DateTime.Now.ToString(RegistryPropertiesDateFormat), outlookObject.GetHashCode(), propName), value);
                    }
                }

                CleanupOldRegistryEntries();
            }

            catch (Exception ex)
            {
                ErrorHandler.ShowError(ex);
            }
        }

        /// <summary>
        /// A get method for reviewing a old enevdeza email. This process tries to make old register key and returns a value.
        /// </summary>
        /// <param name="outlookObject">A Outlook Item that is to be used for generating hash code.</param>
        /// <param name="propName"></param>
        /// <param name="isExist">This parameter returns flag that a register key exists or not.</param>
        /// <returns>A boolean value of a register key.</returns>
        public static bool GetBoolRegistryProperty(object outlookObject, string propName, ref bool isExist)
        {
            bool val = false;
            isExist = false;

            try
            {
                using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    if (regKey != null)
                    {
                        if (regKey.GetValue(string.Format(RegistryPropertiesFormat, DateTime.Now.ToString(RegistryPropertiesDateFormat), outlookObject.GetHashCode(), propName)) != null)
                        {
                            isExist = true;

                            object regVal = regKey.GetValue(string.Format(RegistryPropertiesFormat, DateTime.Now.ToString(RegistryPropertiesDateFormat), outlookObject.GetHashCode(), propName));
                            if (regVal != null)
                            {
                                val = Convert.ToBoolean(regVal);
                            }
                        }
                    }
                }

                CleanupOldRegistryEntries();
            }
            catch (Exception ex)
            {
                ErrorHandler.ShowError(ex);
            }

            return val;
        }

        /// <summary>
        /// Removes the property entries of other days from the registry.
        /// </summary>
        public static  void CleanupOldRegistryEntries()
        {
            // clean up old entries with other date prefixes.
            try
            {
                using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    List<string> keysToRemove = new List<string>();

                    foreach (string valueName in regKey.GetValueNames())
                    {
                        if (valueName.StartsWith("regprop_") &&
                            !valueName.StartsWith("regprop_" + DateTime.Now.ToString(RegistryPropertiesDateFormat)))
                        {
                            keysToRemove.Add(valueName);
                        }
                    }

                    foreach (string key in keysToRemove)
                    {
                        regKey.DeleteValue(key);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.ShowError(ex);
            }
        }

        public static void CleanupAllProprtyRegistryEntries()
        {
            try
            {
                using (RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"Software\Evdeza.Email\Mail Encryption"))
                {
                    List<string> keysToRemove = new List<string>();

                    foreach (string valueName in regKey.GetValueNames())
                    {
                        if (valueName.StartsWith("regprop_"))
                        {
                            keysToRemove.Add(valueName);
                        }
                    }

                    foreach (string key in keysToRemove)
                    {
                        regKey.DeleteValue(key);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.ShowError(ex);
            }
        }
    }
}
