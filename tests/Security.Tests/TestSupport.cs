using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Host = OutlookStub.Host;
using LicenseServerStub = OutlookStub.LicenseServerStub;
using Application = System.Windows.Forms.Application;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    /// <summary>
    /// Answers the dialogs the add-in opens, on their own thread, as a user would; records each one's text.
    /// The answer returns true when it closed the form itself; otherwise the form is closed.
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        /// <summary>
        /// May be replaced at any point in a test; it is read when each form is handled.
        /// </summary>
        public Func<Form, bool> Answer;
        private readonly System.Threading.Timer _timer;
        private readonly HashSet<Form> _seen = new HashSet<Form>();
        public readonly List<string> Texts = new List<string>();

        public Dialogs(Func<Form, bool> answer = null)
        {
            Answer = answer ?? (form => false);
            // Polls every 300 ms, starting after 300 ms, on a thread-pool thread.
            _timer = new System.Threading.Timer(Poll, null, 300, 300);
        }

        private void Poll(object state)
        {
            Form[] forms;
            // The open-forms list can change while it is copied; that tick is skipped and the next
            // one tries again.
            try { forms = Application.OpenForms.Cast<Form>().ToArray(); }
            catch (InvalidOperationException) { return; }
            foreach (var form in forms)
            {
                // The lock covers overlapping timer ticks. Add runs only for a visible form with a
                // handle, so a form not ready yet is retried on a later tick, and a form already
                // added is never answered twice.
                lock (_seen)
                    if (!form.Visible || !form.IsHandleCreated || !_seen.Add(form))
                        continue;
                // Runs on the form's own thread so Answer can change its controls; the text is
                // recorded before Answer acts.
                form.BeginInvoke((Action)(() =>
                {
                    lock (Texts)
                        Texts.Add(TextOf(form));
                    if (!Answer(form))
                        form.Close();
                }));
            }
        }

        public string All
        {
            // Joins the recorded texts with a separator line, for assertions and failure messages.
            get { lock (Texts) return string.Join("\n---\n", Texts); }
        }

        public static string TextOf(Form form)
        {
            // Message boxes keep their text in a private msgbox_text field; any other form is
            // recorded by its type name, for example "HelpDlg".
            return form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) as string ?? form.GetType().Name;
        }

        public static bool IsMessage(Form form, string text)
        {
            return TextOf(form).Contains(text);
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
            // Searches nested controls too, and throws unless exactly one control has the name.
            return (T)form.Controls.Find(name, true).Single();
        }

        public static bool Click(Form form, string buttonName)
        {
            // Returns true so an Answer can return its result to say that the click closed the
            // form.
            Find<Button>(form, buttonName).PerformClick();
            return true;
        }

        public static bool Result(Form form, DialogResult result)
        {
            // Setting the result closes a modal form, so true is returned for the same reason.
            form.DialogResult = result;
            return true;
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }

    /// <summary>A fresh user: no settings, no ApplicationData folder, and a loaded stand-in Outlook.</summary>
    public abstract class AddinTest : IDisposable
    {
        /// <summary>
        /// The registry key that Set writes to, inside the key that each test deletes.
        /// </summary>
        public const string Key = @"Software\Evdeza.Email\Mail Encryption";
        public static readonly string AppData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evdeza.Email");
        /// <summary>Every dialog is answered (closed unless Answer says otherwise), so none can block a test.</summary>
        protected readonly Dialogs Dialogs = new Dialogs();
        /// <summary>
        /// Unique for each test instance, so files and sent mails never mix between tests.
        /// </summary>
        protected readonly string Temp = Path.Combine(Path.GetTempPath(), "security-tests", Guid.NewGuid().ToString("N"));
        private Host _host;

        protected AddinTest()
        {
            // Passing false means a missing key is not an error.
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Evdeza.Email", false);
            if (Directory.Exists(AppData))
                Directory.Delete(AppData, true);
            Directory.CreateDirectory(Temp);
            // Restarted for every test, since a test can stop the stub.
            LicenseServerStub.StartFromEnvironment();
        }

        protected Host Host
        {
            get
            {
                // Loaded lazily so a test can write settings and files before the add-in starts;
                // sent mails go to a sent folder under Temp.
                if (_host == null)
                {
                    _host = new Host(Path.Combine(Temp, "sent"));
                    _host.Load();
                }
                return _host;
            }
        }

        public static void Set(string name, object value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(Key))
                key.SetValue(name, value);
        }

        protected string File(string name, byte[] content)
        {
            var path = Path.Combine(Temp, name);
            System.IO.File.WriteAllBytes(path, content);
            return path;
        }

        /// <summary>Waits for what an async path (a licence check) leaves behind.</summary>
        public static void WaitFor(Func<bool> condition)
        {
            // Up to 100 rounds of 100 ms, about ten seconds, pumping this thread's messages so
            // continuations posted to it can run; the last check fails the test if the condition
            // still does not hold.
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
            Assert.True(condition());
        }

        public void Dispose()
        {
            // The poll timer is stopped first, and the host is quit only when the add-in was
            // loaded.
            Dialogs.Dispose();
            if (_host?.Addin != null)
                _host.Quit();
        }
    }
}
