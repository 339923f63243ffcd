/*
 * Collects an assembly's custom attributes, code base, build date, location, version and full name
 * into a name/value table once, at construction, and serves single entries from it by name. Each
 * constructor picks the assembly and calls GetAssemblyAttributes, which asks AssemblyBuildDate for
 * a date. That method decodes the build and revision parts of the version as days and two-second
 * steps after a fixed base date. It falls back to AssemblyLastWriteTime, the file's modified time.
 * DateTime.MaxValue is the shared marker for "no date" and becomes "(unknown)" in the table.
 */
using System;
using System.Reflection;                    // required for Assembly versioning
using System.Text.RegularExpressions;
using System.Collections.Specialized;

namespace evdeza.company.outlook.addin.shared
{

    public sealed class AssemblyHelper
    {

        /// <summary>
        /// Filled once by the constructor; EntryAssemblyAttribute reads only this snapshot and
        /// never goes back to the assembly.
        /// </summary>
        NameValueCollection _entryAssemblyAttribCollection = null;
        Assembly _assembly = null;

        public AssemblyHelper()
        {
            // This constructor defaults to the "Entry" Assembly because
            // we are probably accessing our Versioning/Build information from
            // the calling Assembly, and not this Assembly itself.
            _assembly = Assembly.GetEntryAssembly();
            // GetEntryAssembly returns null when the process was started from unmanaged code, so
            // the table then describes the assembly that holds this class.
            if (_assembly == null)
            {
                _assembly = Assembly.GetExecutingAssembly();

            }
            _entryAssemblyAttribCollection = GetAssemblyAttributes(_assembly);
        }

        public AssemblyHelper(Assembly a)
        {
            // The assembly must not be null, because GetAssemblyAttributes calls members on it
            // directly.
            _assembly = a;
            _entryAssemblyAttribCollection = GetAssemblyAttributes(_assembly);
        }

        /// <summary>
        /// Builds the table: one entry per attribute type, keyed by the short name the regex
        /// extracts, then the fixed keys CodeBase, BuildDate, Location, Version and FullName.
        /// </summary>
        private NameValueCollection GetAssemblyAttributes(Assembly a)
        {
            // Get the Attributes for this Assembly
            string strAttrib;
            string strName;
            string strBuildDate;
            NameValueCollection nv = new NameValueCollection();
            // Captures the text between the last dot (or ".Assembly") and a trailing "Attribute":
            // System.Reflection.AssemblyTitleAttribute gives Title, System.CLSCompliantAttribute
            // gives CLSCompliant, and a type name without that suffix gives an empty name.
            Regex r = new Regex("(\\.Assembly|\\.)(?<Name>[^.]*)Attribute$",
                                RegexOptions.IgnoreCase);
            DateTime date;

            foreach (object attrib in a.GetCustomAttributes(false))
            {
                strAttrib = attrib.GetType().ToString();
                strName = r.Match(strAttrib).Groups["Name"].ToString();
                strBuildDate = "";

                // The switch compares full type names, so an attribute from another namespace with
                // the same short name falls to the default branch.
                switch (strAttrib)
                {
                    case "System.CLSCompliantAttribute":
                        strBuildDate = ((CLSCompliantAttribute)attrib).IsCompliant.ToString();
                        break;
                    case "System.Diagnostics.DebuggableAttribute":
                        strBuildDate = ((System.Diagnostics.DebuggableAttribute)attrib).IsJITTrackingEnabled.ToString();
                        break;
                    case "System.Reflection.AssemblyCompanyAttribute":
                        strBuildDate = ((AssemblyCompanyAttribute)attrib).Company.ToString();
                        break;
                    case "System.Reflection.AssemblyConfigurationAttribute":
                        strBuildDate = ((AssemblyConfigurationAttribute)attrib).Configuration.ToString();
                        break;
                    case "System.Reflection.AssemblyCopyrightAttribute":
                        strBuildDate = ((AssemblyCopyrightAttribute)attrib).Copyright.ToString();
                        break;
                    case "System.Reflection.AssemblyDefaultAliasAttribute":
                        strBuildDate = ((AssemblyDefaultAliasAttribute)attrib).DefaultAlias.ToString();
                        break;
                    case "System.Reflection.AssemblyDelaySignAttribute":
                        strBuildDate = ((AssemblyDelaySignAttribute)attrib).DelaySign.ToString();
                        break;
                    case "System.Reflection.AssemblyDescriptionAttribute":
                        strBuildDate = ((AssemblyDescriptionAttribute)attrib).Description.ToString();
                        break;
                    case "System.Reflection.AssemblyInformationalVersionAttribute":
                        strBuildDate = ((AssemblyInformationalVersionAttribute)attrib).InformationalVersion.ToString();
                        break;
                    case "System.Reflection.AssemblyKeyFileAttribute":
                        strBuildDate = ((AssemblyKeyFileAttribute)attrib).KeyFile.ToString();
                        break;
                    case "System.Reflection.AssemblyProductAttribute":
                        strBuildDate = ((AssemblyProductAttribute)attrib).Product.ToString();
                        break;
                    case "System.Reflection.AssemblyTrademarkAttribute":
                        strBuildDate = ((AssemblyTrademarkAttribute)attrib).Trademark.ToString();
                        break;
                    case "System.Reflection.AssemblyTitleAttribute":
                        strBuildDate = ((AssemblyTitleAttribute)attrib).Title.ToString();
                        break;
                    case "System.Resources.NeutralResourcesLanguageAttribute":
                        strBuildDate = ((System.Resources.NeutralResourcesLanguageAttribute)attrib).CultureName.ToString();
                        break;
                    case "System.Resources.SatelliteContractVersionAttribute":
                        strBuildDate = ((System.Resources.SatelliteContractVersionAttribute)attrib).Version.ToString();
                        break;
                    case "System.Runtime.InteropServices.ComCompatibleVersionAttribute":
                        // Kind of cheating, but I happen to know this
                        // value should be displayed as dot-delimited.
                        System.Runtime.InteropServices.ComCompatibleVersionAttribute ccva = (System.Runtime.InteropServices.ComCompatibleVersionAttribute)attrib;
                        strBuildDate = ccva.MajorVersion + "."
                                  + ccva.MinorVersion + "."
                                  + ccva.BuildNumber + "."
                                  + ccva.RevisionNumber;
                        break;
                    case "System.Runtime.InteropServices.ComVisibleAttribute":
                        strBuildDate =
                         ((System.Runtime.InteropServices.ComVisibleAttribute)attrib).Value.ToString();
                        break;
                    case "System.Runtime.InteropServices.GuidAttribute":
                        strBuildDate =
                         ((System.Runtime.InteropServices.GuidAttribute)attrib).Value.ToString();
                        break;
                    case "System.Runtime.InteropServices.TypeLibVersionAttribute":
                        System.Runtime.InteropServices.TypeLibVersionAttribute tlva = (System.Runtime.InteropServices.TypeLibVersionAttribute)attrib;
                        strBuildDate = tlva.MajorVersion + "."
                                  + tlva.MinorVersion;
                        break;
                    case "System.Security.AllowPartiallyTrustedCallersAttribute":
                        // This attribute carries no value, so only its presence is recorded.
                        strBuildDate = "(Present)";
                        break;
                    default:
                        strBuildDate = strAttrib;
                        // <- Don't think this result is needed here. Was expected
                        // to see unknown attribute values as just the type name.
                        break;
                }
                // Only the first attribute with a given short name is kept, compared without
                // regard to case; later ones with the same name are dropped.
                if (nv[strName] == null)
                {
                    nv.Add(strName, strBuildDate);
                }
            }

            // Add the CodeBase
            try
            {
                nv.Add("CodeBase", a.CodeBase.Replace("file:///", ""));
            }
            catch (NotSupportedException)
            {
                nv.Add("CodeBase", "(not supported)");
            }

            // Add the Build Date
            date = AssemblyBuildDate(a, false);
            // MaxValue is the marker AssemblyLastWriteTime returns for a missing or unreadable
            // file.
            if (date == DateTime.MaxValue)
            {
                nv.Add("BuildDate", "(unknown)");
            }
            else
            {
                // A 12-hour clock with the current culture's AM/PM designator.
                nv.Add("BuildDate", date.ToString("yyyy-MM-dd hh:mm tt"));
            }
            // Add the Location
            try
            {
                nv.Add("Location", a.Location);
            }
            catch (NotSupportedException)
            {
                nv.Add("Location", "(not supported)");
            }
            // Add the Version
            try
            {
                if (a.GetName().Version.Major == 0 && a.GetName().Version.Minor == 0)
                {
                    nv.Add("Version", "(unknown)");
                }
                else
                {
                    nv.Add("Version", a.GetName().Version.ToString());
                }
            }
            catch (Exception)
            {
                // Any failure while reading the name or version, such as a null Version, also
                // reads as unknown.
                nv.Add("Version", "(unknown)");
            }
            // Add the FullName
            nv.Add("FullName", a.FullName);

            return nv;

        }

        /// <summary>
        /// Looks up a short attribute name or one of the fixed keys. Lookups ignore case, because
        /// the collection was created with its default comparer.
        /// </summary>
        public string EntryAssemblyAttribute(String strName)
        {
            // Default to returning an Assembly Attribute as a valid
            // formatted Assembly Attribute string if something isn't found,
            // or nothing is set. This could just be an empty string, if you
            // prefer, it's just good for debugging to see it this way:
            //     <Assembly: AssemblyTitle("">
            if (_entryAssemblyAttribCollection[strName] == null)
            {
                // An entry that exists but holds an empty string is returned as empty, not
                // replaced by this placeholder.
                return "<Assembly: Assembly" + strName + "(\"\")>";
            }
            else
            {
                return _entryAssemblyAttribCollection[strName].ToString();
            }
        }


        /// <summary>
        /// Returns the "Assembly File Creation Date" -OR- the "Build Date" stamped into the Assembly
        /// by the Visual Studio IDE (only if you elect to use the default ASP.NET "Build Date"
        /// increment logic in your AssemblyInfo module)
        /// </summary>
        /// <param name="a"></param>
        /// <param name="ForceFileDate"></param>
        /// <returns></returns>
        public DateTime AssemblyBuildDate(Assembly a, Boolean ForceFileDate)
        {

            System.Version v = a.GetName().Version;
            DateTime result;

            // ForceFileDate skips the decoding and uses the file's last write time directly.
            if (ForceFileDate)
            {
                result = AssemblyLastWriteTime(a);
            }
            else
            {
                // Day and month are both 1, so the parse gives the same base date whatever order
                // the culture uses. Build then adds days and Revision adds two-second steps. For
                // example, Build 731 and Revision 18000 give the base date plus 731 days plus
                // 36000 seconds, which is 10:00.
                DateTime d = DateTime.Parse("01/01/2000");
                d = d.AddDays(v.Build);
                result = d.AddSeconds(v.Revision * 2);
                // Adds an hour when the decoded time falls within daylight saving time for the
                // current zone in that year.
                if (System.TimeZone.IsDaylightSavingTime(
                    result,
                    System.TimeZone.CurrentTimeZone.GetDaylightChanges(result.Year)))
                {
                    result = result.AddHours(1);
                }
                // The decoded value gives way to the file time when it lies in the future, when
                // Build is below 730, or when Revision is 0, as in a version like 1.0.0.0.
                if (result > System.DateTime.Now || v.Build < 730 || v.Revision == 0)
                {
                    result = AssemblyLastWriteTime(a);
                }
            }

            return result;

        }


        /// <summary>
        /// Provided for ASP.NET environments where the Build & Revision are overwritten.
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public DateTime AssemblyLastWriteTime(Assembly a)
        {

            // An empty Location, as for an assembly loaded from bytes, yields the MaxValue marker
            // without touching the file system.
            if (a.Location == null || a.Location == "") return DateTime.MaxValue;

            try
            {
                // The local time of the file's last modification.
                return System.IO.File.GetLastWriteTime(a.Location);
            }
            catch
            {
                // Any I/O or permission error yields the same MaxValue marker instead of an
                // exception.
                return DateTime.MaxValue;
            }

        }

    }

}
