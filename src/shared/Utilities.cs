/*
 * Shared helpers for the Outlook add-in: shell file-association lookup, clipboard save and
 * restore, Office UI language detection from the registry, captioned message boxes, a check for
 * Office or PDF attachments on a mail item, trace logging and an AxHost subclass for image
 * conversion. The attachment check combines AssocQueryString with the name and extension
 * constants: an attachment counts when either its associated DDE application or its extension
 * matches. Log writes through System.Diagnostics.Trace, so EnableTracing decides where its output
 * goes. A Clipboard instance holds state between SaveClipboard and RestoreClipboard, which are
 * meant to be called in that order.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using System.Globalization;

namespace evdeza.company.outlook.addin.shared
{
    public sealed class Utilities
    {
        #region utilities class members that contains clipboard operation related

        /// <summary>
        /// Application names are compared with the upper-cased DDE application returned by
        /// AssocQueryString, so they are kept in upper case.
        /// </summary>
        public const string _WINWORD = "WINWORD";
        /// <summary>
        /// Extensions include the leading dot and are upper case because they are compared with
        /// Path.GetExtension(...).ToUpper().
        /// </summary>
        public const string _DOC = ".DOC";
        public const string _DOCX = ".DOCX";

        public const string _EXCEL = "EXCEL";
        public const string _XLS = ".XLS";
        public const string _XLSX = ".XLSX";

        public const string _POWERPOINT = "POWERPNT";
        public const string _PPT = ".PPT";
        public const string _PPTX = ".PPTX";

        public const string _PDF = ".PDF";

        // from shlwapi.h
        [Flags]
        private enum AssocF : uint
        {
            None = 0,
            Init_NoRemapCLSID = 0x1,
            Init_ByExeName = 0x2,
            Open_ByExeName = 0x2,
            Init_DefaultToStar = 0x4,
            Init_DefaultToFolder = 0x8,
            NoUserSettings = 0x10,
            NoTruncate = 0x20,
            Verify = 0x40,
            RemapRunDll = 0x80,
            NoFixUps = 0x100,
            IgnoreBaseClass = 0x200,
            Init_IgnoreUnknown = 0x400,
            Init_FixedProgId = 0x800,
            IsProtocol = 0x1000,
            InitForFile = 0x2000
        }
        /// <summary>
        /// Command starts at 1 and each later member adds one, so DDEApplication, used by the
        /// attachment check, has the value 9.
        /// </summary>
        public enum AssocStr
        {
            Command = 1,
            Executable,
            FriendlyDocName,
            FriendlyAppName,
            NoOpen,
            ShellNewValue,
            DDECommand,
            DDEIfExec,
            DDEApplication,
            DDETopic,
            InfoTip,
            QuickTip,
            TileInfo,
            ContentType,
            DefaultIcon,
            ShellExtension,
            DropTarget,
            DelegateExecute,
            SupportedUriProtocols,
            Max
        }
        [DllImport("Shlwapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern uint AssocQueryString(AssocF flags, AssocStr str, string pszAssoc,
            string pszExtra, [Out] StringBuilder pszOut, ref uint pcchOut);

        /// <summary>
        /// Uses the usual two-call pattern: the first call passes a null buffer to learn the needed
        /// length, the second fills a buffer of that size. Any other result from either call yields
        /// an empty string rather than an exception.
        /// </summary>
        public static string AssocQueryString(AssocStr association, string extension)
        {
            uint length = 0;
            uint ret = AssocQueryString(AssocF.None, association, extension, null, null, ref length);
            if (ret != 1) // S_FALS=1; means OK, and pcchOut contains of length including terminating NULL
            {
                return "";
            }
            // The length reported by the first call already counts the terminating null, so no
            // extra character is added to the capacity.
            StringBuilder sb = new StringBuilder((int)length); 
            ret = AssocQueryString(AssocF.None, association, extension, null, sb, ref length);
            if (ret != 0) // S_OK; means OK
            {
                return "";
            }
            return sb.ToString();
        }

        public sealed class Clipboard
        {
            /// <summary>
            /// Holds the snapshot between SaveClipboard and RestoreClipboard; null means nothing is
            /// waiting to be restored.
            /// </summary>
            IDataObject _savedData = null;

            public void SaveClipboard()
            {
                // save off the current contents
                _savedData = new DataObject();
                IDataObject data = System.Windows.Forms.Clipboard.GetDataObject();
                if (data != null)
                {
                    // since it isn't guaranteed that all the data formats on the clipboard
                    // can be persisted, we have to save off each data format and hope for the best.
                    string[] formats = data.GetFormats();

                    // Each format's data is read from the live clipboard object and stored in the
                    // new DataObject under the same format name.
                    for (int i = formats.Length - 1; i >= 0; --i)
                    {
                        _savedData.SetData(formats[i], data.GetData(formats[i]));
                    }
                }
            }

            public void RestoreClipboard()
            {
                if (_savedData != null)
                    System.Windows.Forms.Clipboard.SetDataObject(_savedData);

                // Cleared after restoring, so a second RestoreClipboard call without a new save
                // does nothing.
                _savedData = null;
            }
        }
        #endregion

        public static CultureInfo GetOfficeCurrentUILanguage()
        {
            // 1033 is the LCID for English (United States); it serves both as the default and as
            // the signal that no other language was found yet.
            int UILanguage = 1033;
            string regLM = @"Software\Microsoft\Office\15.0\Common\LanguageResources";
            try
            {
                // The current-user value is read first and the machine-wide value second, so when
                // both exist the machine-wide one wins. A missing key, a missing value or a value
                // that cannot be cast to int leaves the current value unchanged.
                using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(regLM))
                    if (regKey != null && regKey.GetValue("UILanguage") != null)
                        UILanguage = (int)regKey.GetValue("UILanguage");
            }
            catch { };

            try
            {
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(regLM))
                    if (regKey != null && regKey.GetValue("UILanguage") != null)
                        UILanguage = (int)regKey.GetValue("UILanguage");
            }
            catch { };

            // Older Office registry paths are tried only while the result is still 1033. For
            // example, a 15.0 value of 1031 skips the 14.0 and 12.0 lookups and returns a culture
            // for 1031.
            if (UILanguage == 1033)
            {
                regLM = @"Software\Microsoft\Office\14.0\Common\LanguageResources";
                try
                {
                    using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(regLM))
                        if (regKey != null && regKey.GetValue("UILanguage") != null)
                            UILanguage = (int)regKey.GetValue("UILanguage");
                }
                catch { };

                try
                {
                    using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(regLM))
                        if (regKey != null && regKey.GetValue("UILanguage") != null)
                            UILanguage = (int)regKey.GetValue("UILanguage");
                }
                catch { };
            }

            if (UILanguage == 1033)
            {
                regLM = @"Software\Microsoft\Office\12.0\Common\LanguageResources";
                try
                {
                    using (RegistryKey regKey = Registry.CurrentUser.OpenSubKey(regLM))
                        if (regKey != null && regKey.GetValue("UILanguage") != null)
                            UILanguage = (int)regKey.GetValue("UILanguage");
                }
                catch { };

                try
                {
                    using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(regLM))
                        if (regKey != null && regKey.GetValue("UILanguage") != null)
                            UILanguage = (int)regKey.GetValue("UILanguage");
                }
                catch { };
            }

            // The LCID found is turned into a CultureInfo; an LCID unknown to .NET would throw
            // here, outside the try blocks.
            return new System.Globalization.CultureInfo(UILanguage);
        }
        /// <summary>
        /// The short overloads only pick default buttons: OK for errors and warnings, Yes and No
        /// for questions.
        /// </summary>
        public static DialogResult DisplayError (string appName, string error)
        {
            return DisplayError (appName, error, MessageBoxButtons.OK);
        }

        public static DialogResult DisplayWarning (string appName, string warning)
        {
            return DisplayWarning (appName, warning, MessageBoxButtons.OK);
        }

        public static DialogResult DisplayQuestion (string appName, string question)
        {
            return DisplayQuestion (appName, question, MessageBoxButtons.YesNo);
        }

        public static DialogResult DisplayQuestion(string appName, string question, MessageBoxButtons buttons)
        {
            // A null appName falls back to the caption "Mail Encryption"; an empty string is used
            // as given.
            return MessageBox.Show (question, appName == null ? "Mail Encryption" : appName, buttons, MessageBoxIcon.Question);
        }

        public static DialogResult DisplayWarning (string appName, string warning, MessageBoxButtons buttons)
        {
            return MessageBox.Show (warning, appName == null ? "Mail Encryption" : appName, buttons, MessageBoxIcon.Exclamation);
        }

        public static DialogResult DisplayError (string appName, string error, MessageBoxButtons buttons)
        {
            return MessageBox.Show (error, appName == null ? "Mail Encryption" : appName, buttons, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Returns true at the first attachment that matches. It returns false when none match,
        /// when the item has no Attachments, or when an exception was raised and shown.
        /// </summary>
        public static bool IsEmailContainCryptableAttachements(object item)
        {
            try
            {
                object attachments = BindingHelper.GetProperty(item, "Attachments");
                if (attachments != null)
                {
                    int attachmentCount = int.Parse(BindingHelper.GetProperty(attachments, "Count").ToString());
                    // Outlook collections are indexed from 1, so the loop runs from 1 through
                    // Count inclusive.
                    for (int i = 1; i <= attachmentCount; i++)
                    {
                        object attachment = BindingHelper.GetProperty(attachments, "Item", i);
                        string fileName = BindingHelper.GetProperty(attachment, "FileName").ToString();

                        string extension = Path.GetExtension(fileName);
                        string ddeApp = AssocQueryString(AssocStr.DDEApplication, extension).ToUpper();

                        // Either test is enough. For example, report.PDF gives the extension .PDF
                        // and matches _PDF even if no association is registered.
                        if (ddeApp == _WINWORD || extension.ToUpper() == _DOC || extension.ToUpper() == _DOCX ||
                            ddeApp == _EXCEL || extension.ToUpper() == _XLS || extension.ToUpper() == _XLSX ||
                            ddeApp == _POWERPOINT || extension.ToUpper() == _PPT || extension.ToUpper() == _PPTX ||
                            extension.ToUpper() == _PDF)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.ShowError(ex);
            }

            return false;
        }

        public sealed class Log
        {
            /// <summary>
            /// The two placeholders receive the declaring type and the name of the method that
            /// called LogException.
            /// </summary>
            private static string ExceptionTraceFormat = "Exception occured in {0}.{1}";

            /// <summary>
            /// Each call resets tracing: AutoFlush writes every line at once, and closing then
            /// clearing the listeners drops the earlier log file and any listener added before.
            /// When enable is false or traceFile is empty, Trace ends up with no listeners, so log
            /// calls write nowhere.
            /// </summary>
            static public void EnableTracing (bool enable, string traceFile)
            {
                Trace.AutoFlush = true;

                // ensure that we do not have duplicate listeners, and that a prior log file is closed
                Trace.Close();
                Trace.Listeners.Clear();

                if (enable && !string.IsNullOrEmpty (traceFile))
                {
                    // remove any prior log file
                    if (File.Exists (traceFile))
                        File.Delete (traceFile);

                    // The earlier file was deleted just above, so each enabled session starts an
                    // empty log file.
                    Trace.Listeners.Add (new TextWriterTraceListener (traceFile));
                }
            }

            static public void LogException (Exception ex)
            {
                // Skipping one frame leaves out LogException itself, so frame 0 is the method that
                // called it, not the place where the exception was thrown.
                StackTrace trace = new StackTrace (1, true);
                StackFrame stackFrame = trace.GetFrame (0);
                MethodBase method = stackFrame.GetMethod();

                // log for when an exception occures
                Trace.WriteLine(string.Format(ExceptionTraceFormat, method.DeclaringType, method.Name));
                Trace.Indent ();
                Trace.WriteLine (string.Format ("Message: {0}", ex.Message));
                Trace.WriteLine (string.Format("Stack: {0}", ex.StackTrace));

                // display info about all inner exceptions
                Exception innerEx = ex.InnerException;

                // The heading is written only when there is at least one inner exception; the loop
                // below then walks the whole chain to the innermost one.
                if (innerEx != null)
                {
                    Trace.WriteLine ("Inner exceptions (messages only): " );
                }

                while (innerEx != null)
                {
                    Trace.WriteLine (string.Format ("Message: {0}", innerEx.Message));
                    innerEx = innerEx.InnerException;
                }

                // Restores the indent level set before the message, stack and inner-exception
                // lines.
                Trace.Unindent ();
            }

            static public void LogInfo (string message)
            {
                // log for information purpose
                InternalLog(message);
            }

            /// <summary>
            /// These overloads format with string.Format, so a placeholder index beyond the
            /// supplied arguments throws FormatException before anything is logged.
            /// </summary>
            static public void LogInfo(string message, object arg1)
            {
                // log for information purpose
                string finalmessage = string.Format(message, arg1);
                InternalLog(finalmessage);
            }

            static public void LogInfo(string message, object arg1, object arg2)
            {
                // log for information purpose
                string finalmessage = string.Format(message, arg1, arg2);
                InternalLog(finalmessage);
            }

            static public void LogInfo(string message, object arg1, object arg2, object arg3)
            {
                // log for information purpose
                string finalmessage = string.Format(message, arg1, arg2, arg3);
                InternalLog(finalmessage);
            }

            static public void LogInfo(string message, object[] args)
            {
                // log for information purpose
                string finalmessage = string.Format(message, args);
                InternalLog(finalmessage);
            }

            static private void InternalLog (string message)
            {
                // prefix the message with the current time
                string finalMessage = string.Format ("[{0}] {1}", DateTime.Now.ToString(), message);
                Trace.WriteLine (finalMessage);
            }
        }
        
        public sealed class CustomAxHost : AxHost
        {
            /// <summary>
            /// AxHost's constructor takes a CLSID string; a new random GUID is passed each time.
            /// </summary>
            public CustomAxHost(): base(Guid.NewGuid().ToString())
            {
            }

            /// <summary>
            /// Exposes AxHost's protected static GetIPictureDispFromPicture, which converts a
            /// System.Drawing.Image into an OLE IPictureDisp object.
            /// </summary>
            public object GetPictureDisp(Image image)
            {
                return GetIPictureDispFromPicture(image);
            }
        }
    };
};
