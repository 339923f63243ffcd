/*
 * Reads, detects and applies the UI language, keeping it in the registry as a two-letter ISO code.
 * GetCurrentUILanguage uses the stored code, or on first use takes the installed Office UI
 * language and stores it. SetCurrentUILanguage stores the code and switches the current thread's
 * cultures and the WPF localization settings.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Windows.Forms;

using evdeza.company.outlook.addin;
using evdeza.company.outlook.addin.Utils;
 

using evdeza.company.outlook.addin.Properties;
using Microsoft.Win32;

namespace evdeza.company.outlook.addin.BusinessObjects.Helpers
{       
    public class LanguageHelper
    {
        private static readonly LanguageHelper _instance = new LanguageHelper();
              
        private LanguageHelper() { }
       
        public static LanguageHelper Instance
        {
            get { return _instance; }
        }
        
        public CultureInfo GetCurrentUILanguage()
        {
            CultureInfo cultureInfo = null;
            
            String strLanguage = RegistryUtility.GetLanguage();
            if (String.IsNullOrEmpty(strLanguage))
            {
                cultureInfo = this.GetInstalledMSOfficeUILanguage();
                // Only the two-letter code is kept, so a detected culture such as de-CH is read
                // back next time as the neutral culture de.
                RegistryUtility.SetLanguage(cultureInfo.TwoLetterISOLanguageName);
            }
            else
            {
                // A stored value that is not a known culture makes the CultureInfo constructor
                // throw.
                cultureInfo = new CultureInfo(strLanguage);
            }

            return cultureInfo;
        }

        public void SetCurrentUILanguage(CultureInfo cultureInfo)
        {
            try
            {
                String strLanguage = cultureInfo.TwoLetterISOLanguageName;
                RegistryUtility.SetLanguage(strLanguage);

                // Only the calling thread's cultures change; other threads keep theirs.
                Thread.CurrentThread.CurrentCulture = cultureInfo;
                Thread.CurrentThread.CurrentUICulture = cultureInfo;
                
                evdeza.company.outlook.addin.Presentation.WPF.MarkupExtensions.LocalizationSettings.Current.CurrentCulture = cultureInfo;
            }
            catch (Exception) { throw; }
        }

        public void SetCurrentUILanguage(string languageName)
        {
            try
            {
                // A null or blank name does nothing; an invalid name shows its exception message
                // instead of throwing.
                if (!String.IsNullOrEmpty(languageName))
                {
                    SetCurrentUILanguage(new CultureInfo(languageName.Trim()));
                }
            }
            catch (Exception exc)
            {
                MessageBox.Show(exc.Message);
            }
        }

        public CultureInfo GetInstalledMSOfficeUILanguage()
        {
            int iUILanguage = 1033;

            // Versions are tried newest first. The first non-null, non-zero LCID wins; otherwise
            // 1033 (en-US) is used.
            int[] intPossibleVersions = new int[3] { 16, 15, 14 };
            foreach (int intPossibleVersion in intPossibleVersions)
            {
                int? res = RegistryUtility.GetMSOfficeUILanguageByVersion(intPossibleVersion);
                if (res != null && res != 0)
                {
                    iUILanguage = (int)res;
                    break;
                }
            }
                        
            return new CultureInfo(iUILanguage);
        }
 
    }
     
}
