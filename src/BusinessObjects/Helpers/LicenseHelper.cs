/*
 * Keeps the license key, email, status and last check date in the registry and refreshes the
 * status from a remote license service over HTTP. Each property accessor reads or writes the
 * registry on every use. CheckForLicenseValidity sends the email and key, parses the JSON reply
 * into LicenseAPIResult and stores its status. CheckForLicenseValidityAccordingToSchedule decides
 * when to call the service and when to expire the license after failed checks.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Threading.Tasks;
using System.Windows;
using System.Net.Http;
using System.Net.Http.Headers;

 
using evdeza.company.outlook.addin;
using evdeza.company.outlook.addin.Utils;
using addin = evdeza.company.outlook.addin;

using evdeza.company.outlook.addin.Properties;
using Microsoft.Win32;

namespace evdeza.company.outlook.addin.BusinessObjects.Helpers
{   
    public class LicenseHelper
    {
        private static LicenseHelper _instance = new LicenseHelper();

        public const string ApiUrlChckLicenseFormat = "http://license.example/lm.php?do=check&email={0}&key={1}";
        /// <summary>
        /// Dates are stored without a time of day, so a check date read back is midnight of that
        /// day.
        /// </summary>
        public const string LicenseValidityCheckDateFormat = @"yyyyMMdd";
        /// <summary>
        /// Used as the number of days between scheduled online checks.
        /// </summary>
        public const int LicenseTrialDays = 15;
        /// <summary>
        /// Once this many days pass without a successful check, a failed check sets the status to
        /// Expired.
        /// </summary>
        public const int LicenseTrialMaxDisconnectedDays = 30;

        /// <summary>
        /// One HttpClient, reused for every request made by the shared instance.
        /// </summary>
        private HttpClient client = new HttpClient();

        private LicenseHelper() { }
       
        public static LicenseHelper Instance
        {
            get { return _instance; }
        }

        public String LicenseKey
        {
            get
            {
                return RegistryUtility.GetLicenseKey();
            }

            set
            {
                RegistryUtility.SetLicenseKey(value);
            }
        }

        public String Email
        {
            get
            {
                return RegistryUtility.GetEmail();
            }

            set
            {
                RegistryUtility.SetEmail(value);
            }
        }

        public LicenseStatus LicenseStatus
        {
            get
            {
                String strLicenseStatus = RegistryUtility.GetLicenseStatus();
                // An empty value counts as Expired. Parsing ignores case, and text that names no
                // LicenseStatus member makes Enum.Parse throw.
                if (String.IsNullOrEmpty(strLicenseStatus))
                {
                    return LicenseStatus.Expired;
                }
                else
                {
                    return (LicenseStatus)Enum.Parse(typeof(LicenseStatus), strLicenseStatus, true);
                }
            }

            set
            {
                RegistryUtility.SetLicenseStatus(value.ToString());
            }
        }

        public DateTime LicenseValidityCheckDate
        {
            get
            {
                String strLicenseValidityCheckDate = RegistryUtility.GetLicenseValidityCheckDate();
                if (String.IsNullOrEmpty(strLicenseValidityCheckDate))
                {
                    // An unset date comes back as DateTime.MinValue.
                    return default(DateTime); 
                }
                else
                {
                    return DateTime.ParseExact(strLicenseValidityCheckDate, LicenseValidityCheckDateFormat, CultureInfo.InvariantCulture);
                }
            }

            set
            {
                String strLicenseValidityCheckDate = value.ToString(LicenseValidityCheckDateFormat,CultureInfo.InvariantCulture);
                RegistryUtility.SetLicenseValidityCheckDate(strLicenseValidityCheckDate);
            }
        }

        public Boolean IsLicenseValid
        {
            get
            {
                var licenseStatus = this.LicenseStatus;
                // Pending counts as valid, so a license stays usable between the first run and its
                // first online check.
                return licenseStatus == LicenseStatus.Active || licenseStatus == LicenseStatus.Pending;
            }
        }

        public async Task<LicenseAPIResult> CheckForLicenseValidity()
        {
            return await CheckForLicenseValidity(this.Email,this.LicenseKey);
        }

        public async Task<LicenseAPIResult> CheckForLicenseValidity(string email, string key)
        {
            LicenseAPIResult result;

            try
            {
                // ReadAsAsync deserializes the body with the System.Net.Http.Formatting media type
                // formatters.
                HttpResponseMessage response = await client.GetAsync(String.Format(ApiUrlChckLicenseFormat, email, key));
                if (response.IsSuccessStatusCode)
                {
                    result = await response.Content.ReadAsAsync<LicenseAPIResult>();
                    // Only a successful reply updates the stored status; HTTP errors and
                    // exceptions return Error and leave the stored status unchanged.
                    this.LicenseStatus = result.Result;
                }
                else
                    result = new LicenseAPIResult() { Result = LicenseStatus.Error };
            }
            catch (Exception)
            {
                result = new LicenseAPIResult() { Result = LicenseStatus.Error };
            }

            return result;
        }

        /// <summary>
        /// Declared async void, so callers cannot await it and get control back before the remote
        /// check finishes.
        /// </summary>
        public async void CheckForLicenseValidityAccordingToSchedule()
        {    
            String strLicenseValidityCheckDate = RegistryUtility.GetLicenseValidityCheckDate();            
            if (String.IsNullOrEmpty(strLicenseValidityCheckDate))
            {
                // On first use, only today's date and Pending are stored; the service is not
                // called.
                this.LicenseValidityCheckDate = DateTime.Now;
                this.LicenseStatus = LicenseStatus.Pending;
                return;
            }

            // Example: a last check 20 days ago triggers a call because 20 >= 15. Success resets
            // the date; an Error keeps the status because 20 < 30; at 30 or more days an Error
            // sets Expired. A negative count, from a stored date in the future, also forces a
            // call.
            int daysSinceLastLicenseValidityCheck = (DateTime.Now - this.LicenseValidityCheckDate).Days;                        
            if (daysSinceLastLicenseValidityCheck >= LicenseHelper.LicenseTrialDays || daysSinceLastLicenseValidityCheck < 0) 
            {
                LicenseAPIResult apiResult = await CheckForLicenseValidity();
                if (apiResult.Result != LicenseStatus.Error)
                {
                    this.LicenseValidityCheckDate = DateTime.Now;
                }
                else
                {
                    if (daysSinceLastLicenseValidityCheck >= LicenseHelper.LicenseTrialMaxDisconnectedDays)
                    {
                        this.LicenseStatus = LicenseStatus.Expired;
                    }                       
                }                       
            }                               
        }
    }

    /// <summary>
    /// Deserialized from the service reply; a local result with Result set to Error also marks
    /// failed calls.
    /// </summary>
    public class LicenseAPIResult
    {
        public LicenseStatus Result { get; set; }
        public string Message { get; set; }
    }
}
