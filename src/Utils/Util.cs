/*
 * Static helpers for the add-in, grouped in one sealed class. The attachment checks read a mail
 * item's Attachments collection through BindingUtil late-bound property access and test each file
 * against fixed extensions and against the program the shell associates with that extension.
 * AssocQueryString wraps the Shlwapi call for the association lookup. The nested Clipboard class
 * keeps one snapshot between a save and a restore. Log sets up Trace listeners and writes
 * timestamped or indented entries, and the Display methods wrap MessageBox with a default caption.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace evdeza.company.outlook.addin.Utils
{
    public sealed class Util
    {
        /// <summary>
        /// The native function returns an HRESULT, read here as uint; pcchOut is both the buffer
        /// size passed in and the size written back.
        /// </summary>
        [DllImport("Shlwapi.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern uint AssocQueryString(
            AssocF flags,
            AssocStr str,
            string pszAssoc,
            string pszExtra,
            [Out] StringBuilder pszOut,
            ref uint pcchOut
        );

        /// <summary>
        /// Uses the two-call pattern: the first call has a null buffer and asks only for the
        /// required length, and the second fills a buffer of that size. Any failure returns "", so
        /// callers cannot tell a missing association from an error.
        /// </summary>
        public static String AssocQueryString(AssocStr association, string extension)
        {
            uint length = 0;
            uint ret = AssocQueryString(AssocF.None, association, extension, null, null, ref length);
            // With a null output buffer the function reports the needed size with S_FALSE (1), so
            // any other result means no usable association.
            if (ret != 1)
            {
                return "";
            }

            // The length returned by the first call includes the terminating null, so the buffer
            // is large enough for the second call.
            StringBuilder sb = new StringBuilder((int)length);
            ret = AssocQueryString(AssocF.None, association, extension, null, sb, ref length);
            // The filling call must return S_OK (0).
            if (ret != 0)
            {
                return "";
            }

            return sb.ToString();
        }

        /// <summary>
        /// This nested class hides System.Windows.Forms.Clipboard inside Util, which is why its
        /// methods name the framework class in full.
        /// </summary>
        public sealed class Clipboard
        {
            /// <summary>
            /// Holds a snapshot between SaveClipboard and RestoreClipboard; null means nothing is
            /// waiting to be restored.
            /// </summary>
            private IDataObject _savedData = null;
            /// <summary>
            /// Copies the data of every format on the clipboard into a new DataObject and replaces
            /// any earlier snapshot. If the clipboard returns no data object, an empty DataObject
            /// is still kept and later set back.
            /// </summary>
            public void SaveClipboard()
            {
                this._savedData = new DataObject();
                IDataObject clipboardData = System.Windows.Forms.Clipboard.GetDataObject();
                if (clipboardData != null)
                {
                    String[] formats = clipboardData.GetFormats();
                    for (int i = formats.Length-1; i>=0; --i)
                    {
                        this._savedData.SetData(formats[i], clipboardData.GetData(formats[i]));
                    }
                }
            }
            public void RestoreClipboard()
            {                
                // The snapshot is cleared after use, so a second restore without a new save does
                // nothing.
                if (this._savedData!=null) System.Windows.Forms.Clipboard.SetDataObject(this._savedData);
                this._savedData = null;
            }
        }

        public sealed class Log
        {
            /// <summary>
            /// Filled with the calling method's declaring type and name.
            /// </summary>
            private static string ExceptionTraceFormat = "Exception occured in {0}.{1}";

            /// <summary>
            /// All listeners are closed and cleared first, including the default one, so passing false or an
            /// empty path turns trace output off. An existing file is deleted so each enable starts
            /// a new log, and AutoFlush writes every line at once.
            /// </summary>
            public static void EnableTracing(bool enable, string traceFile)
            {
                Trace.AutoFlush = true;
                Trace.Close();
                Trace.Listeners.Clear();
                if (enable && !string.IsNullOrEmpty(traceFile))
                {
                    if (File.Exists(traceFile)) File.Delete(traceFile);
                    Trace.Listeners.Add(new TextWriterTraceListener(traceFile));
                }
            }

            public static void LogException(Exception ex)
            {
                // Skipping one frame makes frame 0 the method that called LogException. For
                // example, a catch in Foo.Bar logs "Exception occured in Foo.Bar".
                StackTrace st = new StackTrace(1, true);
                StackFrame currentFrame = st.GetFrame(0);
                var method = currentFrame.GetMethod();
                Trace.WriteLine(string.Format(ExceptionTraceFormat, method.DeclaringType, method.Name));

                // Indents the message, stack and inner messages under the header; the Unindent at
                // the end must stay paired with it.
                Trace.Indent();
                Trace.WriteLine(string.Format("Message: {0}", ex.Message));
                Trace.WriteLine(string.Format("Stack: {0}", ex.StackTrace));

                // Walks the whole InnerException chain, but for inner exceptions it writes only
                // the message and no stack.
                Exception inner = ex.InnerException;
                if (inner != null)
                {
                    Trace.WriteLine("Inner exceptions (messages only): ");
                }

                while (inner != null)
                {
                    Trace.WriteLine(string.Format("Message: {0}", inner.Message));
                    inner = inner.InnerException;
                }

                Trace.Unindent();
            }

            /// <summary>
            /// All overloads format first and then share InternalLog. A placeholder with no
            /// matching argument throws FormatException before anything is written.
            /// </summary>
            public static void LogInfo(string message)
            {
                InternalLog(message);
            }

            public static void LogInfo(string message, object arg1)
            {
                var msg = string.Format(message, arg1);
                InternalLog(msg);
            }

            public static void LogInfo(string message, object arg1, object arg2)
            {
                var msg = string.Format(message, arg1, arg2);
                InternalLog(msg);
            }

            public static void LogInfo(string message, object arg1, object arg2, object arg3)
            {
                var msg = string.Format(message, arg1, arg2, arg3);
                InternalLog(msg);
            }

            public static void LogInfo(string message, object[] args)
            {
                string msg = string.Format(message, args);
                InternalLog(msg);
            }

            private static void InternalLog(string message)
            {
                // Prefixes the local time in the current culture's default format.
                var fragment = string.Format("[{0}] {1}", DateTime.Now.ToString(), message);
                Trace.WriteLine(fragment);
            }
        }

		/// <summary>
		/// The program names have no dot and are compared with the upper-cased association result.
		/// The extensions keep the leading dot that Path.GetExtension returns and are compared with
		/// the upper-cased extension.
		/// </summary>
		public const  String _WINWORD = "WINWORD";
		public const	String _DOC = ".DOC";
		public const	String _DOCX = ".DOCX";
		public const  String _EXCEL = "EXCEL";
        public const String _XLS = ".XLS";
        public const String _XLSX = ".XLSX";
        public const String _POWERPOINT = "POWERPNT";
        public const String _PPT = ".PPT";
        public const String _PPTX = ".PPTX";
        public const String _PDF = ".PDF";

        /// <summary>
        /// Each Display method uses "Mail Encryption" as the caption when appName is null; the
        /// short overloads default to OK, OK and YesNo buttons.
        /// </summary>
        public static DialogResult DisplayError(string appName, string error)
        {
            return DisplayError(appName, error, MessageBoxButtons.OK);
        }

        public static DialogResult DisplayWarning(string appName, string warning)
        {
            return DisplayWarning(appName, warning, MessageBoxButtons.OK);
        }

        public static DialogResult DisplayQuestion(string appName, string question)
        {
            return DisplayQuestion(appName, question, MessageBoxButtons.YesNo);
        }
        public static DialogResult DisplayQuestion(string appName, string question, MessageBoxButtons buttons)
        {
            return MessageBox.Show(question, appName==null? "Mail Encryption" : appName, buttons, MessageBoxIcon.Question);
        }

        public static DialogResult DisplayWarning(
            string appName, 
            string warning, 
            MessageBoxButtons buttons)
        { 
            return MessageBox.Show(
                warning, 
                appName == null ? "Mail Encryption" : appName, 
                buttons, 
                MessageBoxIcon.Warning);
        }

        public static DialogResult DisplayError(
            string appName, 
            string error, 
            MessageBoxButtons buttons)
        {
            // Hand is the stop icon used for errors.
            return MessageBox.Show(
                error,
                appName == null ? "Mail Encryption" : appName,
                buttons,
                MessageBoxIcon.Hand);
        }

        /// <summary>
        /// Mirrors the native ASSOCF flags; only None is passed here. Init_ByExeName and
        /// Open_ByExeName share one value.
        /// </summary>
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
            InitForFile = 0x2000,
        }

        /// <summary>
        /// Numbered from 1 in the native ASSOCSTR order, so members must not be reordered; only
        /// DDEApplication is used below.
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


        /// <summary>
        /// Returns true when Count is above zero. Any exception, including a null Count, goes to
        /// ErrorHandler.ShowError and the method returns false.
        /// </summary>
        public static bool IsEmailContainAttachements(object item)
        {
            try
            {
                object attachments = BindingUtil.GetProperty(item, "Attachments");
                if (attachments != null)
                {
                    object count = BindingUtil.GetProperty(attachments, "Count");
                    // Count arrives as object, so it is parsed from its string form.
                    int ncount = int.Parse(count.ToString());
                    if (ncount > 0)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.ShowError(ex, null, null);
            }
            return false;
        }

        /// <summary>
        /// Scans attachments and returns true at the first match. For example, "report.docx" gives
        /// ".DOCX" and matches, and a file whose extension maps to the WINWORD DDE application also
        /// matches. An exception on any attachment ends the scan with false, even if a later
        /// attachment would match.
        /// </summary>
        public static bool IsEmailContainCryptableAttachements(object item)
        {
            try
            {
                object attachments = BindingUtil.GetProperty(item, "Attachments");
                if (attachments != null)
                {
                    object count = BindingUtil.GetProperty(attachments, "Count");
                    int ncount = int.Parse(count.ToString());
                    // The collection is indexed from 1 to Count, not from 0.
                    for (int i = 1; i <= ncount; ++i)
                    {
                        object attachment = BindingUtil.GetProperty(attachments, "Item", i);
                        object fileName = BindingUtil.GetProperty(attachment, "FileName");
                        string extension = Path.GetExtension(fileName.ToString());
                        // A failed lookup gives "", which matches none of the program names, so
                        // the extension tests still decide.
                        String association = Util.AssocQueryString(Util.AssocStr.DDEApplication, extension).ToUpper();
                        if (    
                            association == _WINWORD ||  extension.ToUpper() == _DOC || extension.ToUpper() == _DOCX ||
                            association == _EXCEL || extension.ToUpper() == _XLS || extension.ToUpper() == _XLSX ||
                            association == _POWERPOINT ||  extension.ToUpper() == _PPT || extension.ToUpper() == _PPTX ||
                             extension.ToUpper() == _PDF)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandler.ShowError(ex, null, null);
            }
            return false;
        }

        /// <summary>
        /// The base constructor needs a CLSID string, and a fresh random GUID is passed. The class
        /// adds nothing but access to AxHost's protected static converter from Image to an
        /// IPictureDisp object.
        /// </summary>
        public sealed class CustomAxHost : AxHost
        {
            public CustomAxHost() : base(Guid.NewGuid().ToString()) { }

            public object GetPictureDisp(Image image)
            {
                return AxHost.GetIPictureDispFromPicture(image);
            }
        }
    }
}
