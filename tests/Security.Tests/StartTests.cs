using System;
using System.IO;
using System.Linq;
using evdeza.company.outlook.addin;
using evdeza.company.outlook.addin.BusinessObjects.Helpers;
using evdeza.company.outlook.addin.DataAccess;
using evdeza.company.outlook.addin.DataAccess.Repositories;
using evdeza.company.outlook.addin.Utils;
using Xunit;

namespace Security.Tests
{
    /// <summary>The stand-in Outlook loads, drives and unloads the add-in as Outlook does.</summary>
    public class StartTests : AddinTest
    {
        [Fact]
        public void LoadCreatesTheDatabaseAndStoresTheLanguage()
        {
            // Reading Host here is what loads the add-in.
            Assert.Equal(1, Host.ApplicationSinks);
            Assert.Equal(1, Host.InspectorsSinks);

            Assert.Equal(Path.Combine(AppData, "Database.sqlite"), RegistryUtility.GetDbFilePath());
            Assert.Empty(new EmailPasswordMappingRepository().GetAll());
            Assert.Equal("en", RegistryUtility.GetLanguage());
            Assert.Equal(LicenseStatus.Pending, LicenseHelper.Instance.LicenseStatus);
        }

        [Fact]
        public void WithoutAUserValueTheMachinesOfficeLanguageIsTaken()
        {
            // The machine-wide Office value is written before Host.Addin loads the add-in; the
            // test expects "de" from it when no user value is set.
            const string office = @"Software\Microsoft\Office\16.0";
            using (var key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(office + @"\Common\LanguageResources"))
                key.SetValue("UILanguage", 1031);
            try
            {
                Assert.NotNull(Host.Addin);

                Assert.Equal("de", RegistryUtility.GetLanguage());
            }
            finally
            {
                // Deleted in finally so later tests never see this machine value, even after a
                // failure.
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(office);
            }
        }

        [Fact]
        public void AStartupStepThatFailsIsReported()
        {
            // The mappings path lies under a plain file, so its folder cannot be created; loading
            // must still finish and show a dialog that names the file.
            RegistryUtility.SetEmailToPasswordMappingsPath(Path.Combine(File("plain.txt", new byte[0]), "mappings"));

            Assert.NotNull(Host.Addin);

            Assert.Contains("plain.txt", Dialogs.All);
        }

        [Fact]
        public void LoadImportsTheCsvRowsWhenTheFolderHasNoDatabase()
        {
            // The folder is created by hand because each test starts with it deleted.
            Directory.CreateDirectory(AppData);
            // A separator line, a header, two data rows and a row with both fields empty; only the
            // two data rows are expected, the domain row with an empty password.
            System.IO.File.WriteAllText(Path.Combine(AppData, "EmailToPasswordMappingsCsvFile.csv"),
                "sep=,\nEmail,Password\nbob@example.com,secret\n@example.org,\n,\n");

            Assert.NotNull(Host.Addin);

            Assert.Equal(new[] { "bob@example.com=secret", "@example.org=" },
                new EmailPasswordMappingRepository().GetAll().Select(m => m.Email + "=" + m.Password));
        }

        [Fact]
        public void LoadRegistersADatabaseThatIsThere()
        {
            Assert.NotNull(Host.Addin);
            new EmailPasswordMappingRepository().Insert(new System.Collections.Generic.List<evdeza.company.outlook.addin.BusinessObjects.EmailPasswordMapping>
            {
                new evdeza.company.outlook.addin.BusinessObjects.EmailPasswordMapping { Email = "kept@example.com", Password = "pw" }
            });
            // The database file stays in AppData while its registered path is removed, so the
            // reload has to find the file and register it again with its row kept.
            Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Key, true).DeleteValue("DbFilePath");

            Host.Quit();
            Host.Load();

            Assert.Equal(Path.Combine(AppData, "Database.sqlite"), SQLiteDbContext.GetDatabaseFilePath());
            Assert.Equal("kept@example.com", new EmailPasswordMappingRepository().GetAll().Single().Email);
        }

        [Fact]
        public void TheRibbonAnswersEveryCallbackOfItsXml()
        {
            // Every command must have a label, be enabled and return an image.
            foreach (var id in new[] { "EvdezaCompanyCryptCommand", "EvdezaEmailAttachmentSettingsCommand", "EvdezaEmailPreferencesCommand", "EvdezaEmailHelpCommand" })
            {
                Assert.False(string.IsNullOrEmpty(Host.Label(id)));
                Assert.True(Host.Enabled(id));
                Assert.NotNull(OutlookApplication.GetApplication().RibbonUI.OnGetRibbonControlImage(new OutlookStub.RibbonControl { Id = id }));
            }
            Assert.Equal("Encrypt and Send", Host.Label("EvdezaCompanyCryptCommand"));
            Assert.Equal("Encrypt", Host.Callback("GroupEvdezaCompanySend", "getLabel"));
            Assert.Equal("Attachments", Host.Callback("EvdezaCompanyManageGroup", "getLabel"));
            Assert.Equal("Mail Encryption", Host.Callback("EvdezaCompanyEvdezaEmail", "getLabel"));
            Assert.Equal(true, Host.Callback("GroupEvdezaCompanySend", "getVisible"));
            // The compose window's ribbon XML must name the image callback that was just called
            // directly.
            Assert.Contains("OnGetRibbonControlImage", Host.ComposeXml);
            // Mono has no ActiveX host, so the picture object Outlook takes cannot be made here.
            Assert.Throws<NotImplementedException>(() => Host.Image("EvdezaCompanyCryptCommand"));
        }

        [Fact]
        public void Outlook2010GetsNoContextualTabs()
        {
            // Contextual tabs are present by default; with version 14 stored and the add-in
            // reloaded they must be gone while the help command stays.
            Assert.Contains("contextualTabs", Host.ExplorerXml);

            Set("InstalledMsOfficeVersion", 14);
            Host.Quit();
            Host.Load();

            Assert.DoesNotContain("contextualTabs", Host.ExplorerXml);
            Assert.Contains("EvdezaEmailHelpCommand", Host.ExplorerXml);
        }

        [Fact]
        public void ANewMailWindowIsKeptAndInvalidatesTheRibbon()
        {
            int before = Host.Ribbon.Invalidated;

            // Opening a new compose window must invalidate the ribbon once and make its inspector
            // the add-in's current one.
            Host.Compose(new[] { "bob@example.com" }, "Hello", "Text", null);

            Assert.Equal(before + 1, Host.Ribbon.Invalidated);
            Assert.Same(Host.App.ActiveInspector, OutlookApplication.GetApplication().CurrentInspector);
        }

        [Fact]
        public void UnloadUnhooksBothSinks()
        {
            // Unloading must leave no sink hooked on either the application or the inspectors.
            Host.Quit();

            Assert.Equal(0, Host.ApplicationSinks);
            Assert.Equal(0, Host.InspectorsSinks);
        }
    }
}
