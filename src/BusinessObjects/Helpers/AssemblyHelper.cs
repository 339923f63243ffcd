/*
 * Builds a name-to-string table describing one assembly's metadata and answers lookups from it.
 * Either constructor picks the assembly and fills the table once through GetAssemblyAttributes:
 * the no-argument one uses the entry assembly, or the executing assembly if there is none; the
 * other uses the one passed in. EntryAssemblyAttribute only reads that cached table. Custom
 * attributes become entries keyed by a shortened type name, followed by CodeBase, BuildDate,
 * Location, Version and FullName. AssemblyBuildDate decodes a date from the version's build and
 * revision numbers and falls back to AssemblyLastWriteTime, whose DateTime.MaxValue result marks
 * an unknown date.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.IO;
using System.Collections.Specialized;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;

namespace evdeza.company.outlook.addin.BusinessObjects.Helpers
{
    // Helper class to query .NET Assemblies
    // for the special configuration attributes added to new projects.
    public sealed class AssemblyHelper
    {
        /// <summary>
        /// Filled once by the constructor; every EntryAssemblyAttribute call reads from this table
        /// and nothing rebuilds it.
        /// </summary>
        private NameValueCollection _entryAssemblyAttribCollection = null;
        private Assembly _assembly = null;

        public AssemblyHelper()
        {
            _assembly = Assembly.GetEntryAssembly();
            // GetEntryAssembly can return null, for example when the process was started from
            // unmanaged code, so the executing assembly is used instead.
            if (_assembly == null)
            {                    
               _assembly = Assembly.GetExecutingAssembly();
            }
            _entryAssemblyAttribCollection = GetAssemblyAttributes(this._assembly);
        }

        public AssemblyHelper(Assembly a)
        {
            _assembly = a;
            _entryAssemblyAttribCollection = GetAssemblyAttributes(this._assembly);
        }

        private NameValueCollection GetAssemblyAttributes(Assembly a)
        {
            string strAttribName;
            string strAttribFriendlyName;
            string strAttribValue;

            NameValueCollection oCollection = new NameValueCollection();
            // Turns a full attribute type name into a short key, e.g.
            // "System.Reflection.AssemblyTitleAttribute" gives "Title" and
            // "System.CLSCompliantAttribute" gives "CLSCompliant". The name group cannot cross a
            // dot, so only the last segment can match.
            Regex r = new Regex("(\\.Assembly|\\.)(?<Name>[^.]*)Attribute$", RegexOptions.IgnoreCase);


            // The switch keys on the exact full type name, so only the listed attribute types get
            // a typed value.
            foreach (Object oAttrib in a.GetCustomAttributes(false))
            {
                strAttribName = oAttrib.GetType().ToString();
                strAttribFriendlyName = r.Match(strAttribName).Groups["Name"].ToString();

                strAttribValue = "";
                switch (strAttribName)
                {
                    case "System.CLSCompliantAttribute":
                        strAttribValue = ((CLSCompliantAttribute)oAttrib).IsCompliant.ToString();
                        break;
                    case "System.Diagnostics.DebuggableAttribute":
                        strAttribValue = ((DebuggableAttribute)oAttrib).IsJITTrackingEnabled.ToString();
                        break;
                    case "System.Reflection.AssemblyCompanyAttribute":
                        strAttribValue = ((AssemblyCompanyAttribute)oAttrib).Company.ToString();
                        break;
                    case "System.Reflection.AssemblyConfigurationAttribute":
                        strAttribValue = ((AssemblyConfigurationAttribute)oAttrib).Configuration.ToString();
                        break;
                    case "System.Reflection.AssemblyCopyrightAttribute":
                        strAttribValue = ((AssemblyCopyrightAttribute)oAttrib).Copyright.ToString();
                        break;
                    case "System.Reflection.AssemblyDefaultAliasAttribute":
                        strAttribValue = ((AssemblyDefaultAliasAttribute)oAttrib).DefaultAlias.ToString();
                        break;
                    case "System.Reflection.AssemblyDelaySignAttribute":
                        strAttribValue = ((AssemblyDelaySignAttribute)oAttrib).DelaySign.ToString();
                        break;
                    case "System.Reflection.AssemblyDescriptionAttribute":
                        strAttribValue = ((AssemblyDescriptionAttribute)oAttrib).Description.ToString();
                        break;
                    case "System.Reflection.AssemblyInformationalVersionAttribute":
                        strAttribValue = ((AssemblyInformationalVersionAttribute)oAttrib).InformationalVersion.ToString();
                        break;
                    case "System.Reflection.AssemblyKeyFileAttribute":
                        strAttribValue = ((AssemblyKeyFileAttribute)oAttrib).KeyFile.ToString();
                        break;
                    case "System.Reflection.AssemblyProductAttribute":
                        strAttribValue = ((AssemblyProductAttribute)oAttrib).Product.ToString();
                        break;
                    case "System.Reflection.AssemblyTrademarkAttribute":
                        strAttribValue = ((AssemblyTrademarkAttribute)oAttrib).Trademark.ToString();
                        break;
                    case "System.Reflection.AssemblyTitleAttribute":
                        strAttribValue = ((AssemblyTitleAttribute)oAttrib).Title.ToString();
                        break;
                    case "System.Resources.NeutralResourcesLanguageAttribute":
                        strAttribValue = ((NeutralResourcesLanguageAttribute)oAttrib).CultureName.ToString();
                        break;
                    case "System.Resources.SatelliteContractVersionAttribute":
                        strAttribValue = ((SatelliteContractVersionAttribute)oAttrib).Version.ToString();
                        break;
                    case "System.Runtime.InteropServices.ComCompatibleVersionAttribute":
                        ComCompatibleVersionAttribute ver = (ComCompatibleVersionAttribute)oAttrib;
                        strAttribValue =
                            ver.MajorVersion + "." +
                            ver.MinorVersion + "." +
                            ver.BuildNumber + "." +
                            ver.RevisionNumber;
                        break;
                    case "System.Runtime.InteropServices.ComVisibleAttribute":
                        strAttribValue = ((ComVisibleAttribute)oAttrib).Value.ToString();
                        break;
                    case "System.Runtime.InteropServices.GuidAttribute":
                        strAttribValue = ((GuidAttribute)oAttrib).Value.ToString();
                        break;
                    case "System.Runtime.InteropServices.TypeLibVersionAttribute":
                        TypeLibVersionAttribute ver2 = (TypeLibVersionAttribute)oAttrib;
                        strAttribValue = ver2.MajorVersion + "." + ver2.MinorVersion;
                        break;
                    case "System.Security.AllowPartiallyTrustedCallersAttribute":
                        strAttribValue = "(Present)";
                        break;
                    default:
                        // An attribute type not listed above stores its own full type name as the
                        // value, under its short key.
                        strAttribValue = strAttribName;
                        break;
                }

                // NameValueCollection returns null for a missing key, so the first attribute seen
                // for a short name wins and later duplicates are dropped.
                if (oCollection[strAttribFriendlyName] == null)
                {
                    oCollection.Add(strAttribFriendlyName, strAttribValue);
                }
            }

            // add others not defined as Attributes

            try
            {
                oCollection.Add("CodeBase", a.CodeBase.Replace("file:///", ""));
            }
            catch (NotSupportedException)
            {
                oCollection.Add("CodeBase", "(not supported)");
            }

            // With ForceFileDate false, the version-encoded date is tried first. DateTime.MaxValue
            // comes back only from the file-time fallback when no time could be read.
            DateTime buildTime = this.AssemblyBuildDate(a, false);
            if (buildTime == DateTime.MaxValue)
            {
                oCollection.Add("BuildDate", "(unknown)");
            }
            else
            {
                // The "hh" and "tt" specifiers give a 12-hour clock with an AM/PM marker.
                oCollection.Add("BuildDate", buildTime.ToString("yyyy-MM-dd hh:mm tt"));
            }

            try
            {
                oCollection.Add("Location", a.Location);
            }
            catch (NotSupportedException)
            {
                oCollection.Add("Location", "(not supported)");
            }

            try
            {
                // A 0.0 version is reported as unknown, as is any exception while reading the name
                // or version.
                if (a.GetName().Version.Major == 0 && a.GetName().Version.Minor == 0)
                {
                    oCollection.Add("Version", "(unknown)");
                }
                else
                {
                    oCollection.Add("Version", a.GetName().Version.ToString());
                }
            }
            catch (Exception)
            {
                oCollection.Add("Version", "(unknown)");
            }
            oCollection.Add("FullName", a.FullName);
            return oCollection;
        }

        /// <summary>
        /// A missing key does not return null; it returns a placeholder built around the requested
        /// name, e.g. "Title" gives &lt;Assembly: AssemblyTitle("")&gt;.
        /// </summary>
        public string EntryAssemblyAttribute(string strName)
        {
            if (_entryAssemblyAttribCollection[strName] == null)
            {
                return "<Assembly: Assembly" + strName + "(\"\")>";
            }
            else
            {
                return _entryAssemblyAttribCollection[strName].ToString();
            }
        }

        public DateTime AssemblyBuildDate(Assembly a, bool ForceFileDate)
        {
            // Returns a reasonable approximation of the build date-time of the Assembly.

            // When compiled with the default Build/Revision auto-increment values (1.0.*) 
            // a datetime-encoded value is saved to the build and revision values.
            Version aVersion = a.GetName().Version;
            DateTime dtVerDate;
            if (ForceFileDate)
            {
                dtVerDate = this.AssemblyLastWriteTime(a);
            }
            else
            {
                // Worked example: Build 7000 and Revision 21600 give the base date plus 7000 days
                // and 43200 seconds, i.e. 12:00 on that day.
                DateTime dtAssemblyDate = DateTime.Parse("01/01/2000");
                dtAssemblyDate = dtAssemblyDate.AddDays(aVersion.Build);
                dtVerDate = dtAssemblyDate.AddSeconds(aVersion.Revision * 2);
                if (System.TimeZone.IsDaylightSavingTime
                    (dtVerDate,
                    System.TimeZone.CurrentTimeZone.GetDaylightChanges
                    (dtVerDate.Year)))
                {
                    // One hour is added when the decoded time falls inside daylight saving time
                    // for the current time zone's rules of that year.
                    dtVerDate = dtVerDate.AddHours(1);
                }

                // If after all that, the build time is still in the future or NULL or "0"
                // it cannot be verified. Return the LastWriteTime of the PE module:
                // Also check the build value - defs it not an auto-incremented Assembly
                if (dtVerDate > System.DateTime.Now
                    | aVersion.Build < 730
                    | aVersion.Revision == 0)
                {
                    // Any of the three tests sends the result to the file time. For example, Build
                    // 500 falls within the first 730 days after the base date, and Revision 0
                    // carries no time of day.
                    dtVerDate = this.AssemblyLastWriteTime(a);
                }
            }
            return dtVerDate;
        }

        /// <summary>
        /// Retrieves the last modified date/time of the physical file that the 
        /// Assembly manifest module file is stored in. 
        /// </summary>
        public DateTime AssemblyLastWriteTime(Assembly a)
        {
            // Return value DateTime.MaxValue seems to be an obvious result when Assembly is in the GAC
            // - use in the AssemblyBuildDate function as the "If all else fails" catch-all.

            if (a.Location == null || a.Location == "") return DateTime.MaxValue;
            // GetLastWriteTime returns local time; any exception it throws is turned into the
            // DateTime.MaxValue marker.
            try
            {
                return System.IO.File.GetLastWriteTime(a.Location);
            }
            catch (Exception)
            {
                return System.DateTime.MaxValue;
            }
        }
    }
}
