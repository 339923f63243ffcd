/*
 * Chooses brand-specific help and registration URLs from a brand code stored in the registry. The
 * single shared instance holds no state: BrandCode rereads the registry on every access with 0 as
 * the default. Each URL property compares that code, returning a fixed partner address for code
 * 101 and the trimmed resource URL for 0 or any other code.
 */
using System;
using System.Resources;
using System.Windows;
using System.Net.Http;
using System.Net.Http.Headers;

 
using evdeza.company.outlook.addin;
using evdeza.company.outlook.addin.Utils;
using addin = evdeza.company.outlook.addin;

using evdeza.company.outlook.addin.Properties;
using Microsoft.Win32;
using System.Windows.Forms;
using evdeza.company.outlook.addin.Presentation.WPF.MarkupExtensions;
using evdeza.company.outlook.addin.BusinessObjects.Helpers;
using evdeza.company.outlook.addin.BusinessObjects;
using evdeza.company.outlook.addin.DataAccess.Repositories;
 
namespace evdeza.company.outlook.addin.BusinessObjects.Helpers
{       
    public class BrandHelper
    {
        private static BrandHelper _instance = new BrandHelper();        

        private BrandHelper() { }
                       
        public static BrandHelper Instance
        {
            get { return _instance; }
        }

        public int BrandCode
        {
            get
            {
                return RegistryUtility.GetBrandCode(0);
            }
        }

        public string BrandUnregisteredUrl
        {
            get
            {
                // BrandCode is read up to twice per call, so the registry is queried for each
                // comparison; code 0 and unknown codes end up with the same resource value.
                if (this.BrandCode == 0)
                    return Resources.Unregistered_Url.Trim();
                else if (this.BrandCode == 101)
                    return "https://partner-brand.example/lizenz";
                else
                    return Resources.Unregistered_Url.Trim();
            }
        }

        public string BrandMoreInfoUrl
        {
            get
            {
                if (this.BrandCode == 0)
                    return Resources.WPF_Help_MoreInfo_Url.Trim();
                else if (this.BrandCode == 101)
                    return "https://partner-brand.example/hilfe";
                else
                    return Resources.WPF_Help_MoreInfo_Url.Trim();
            }
        }
    }

}
