/*
 * Acts as the add-in's single host object: it stores the native application object, applies the
 * saved interface language, and subscribes to new-window and item-send events. It then checks the
 * licence and makes sure the recipient-to-password database exists. Initialize should run first.
 * InitRibbon supplies the ribbon that culture changes and new windows invalidate. Done
 * unsubscribes the handlers that Initialize attached.
 */
using evdeza.company.outlook.addin.BusinessObjects.Helpers;
using evdeza.company.outlook.addin.DataAccess;
using evdeza.company.outlook.addin.DataAccess.Repositories;
using evdeza.company.outlook.addin.Presentation.WPF.MarkupExtensions;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace evdeza.company.outlook.addin
{
    internal sealed class OutlookApplication
    {
        /// <summary>
        /// The explicit static constructor makes the singleton get built on first access to this
        /// nested class, not earlier, and the runtime makes that construction thread-safe.
        /// </summary>
        private class Nested
        {
            static Nested() { }

            internal static readonly OutlookApplication _helper = new OutlookApplication();
        }

        public static OutlookApplication GetApplication()
        {
            return Nested._helper;
        }

        /// <summary>
        /// Fields other than _application stay null until Initialize or InitRibbon fill them, so
        /// every reader must allow for null.
        /// </summary>
        private object _application = null;
        private OutlookRibbonUI _ribbonUI = null;
        private OutlookInspectorsEvents _inspectorsEvents = null;
        private object _currentInspector = null;
        private OutlookApplicationEvents _applicationEvents = null;

        public object NativeOutlookApplicationObject
        {
            get
            {
                return _application;
            }
        }

        public object CurrentInspector
        {
            get
            {
                return _currentInspector;
            }
        }

        public OutlookRibbonUI RibbonUI
        {
            get
            {
                return _ribbonUI;
            }
        }

        /// <summary>
        /// Steps run in a fixed order: culture, event hooks, licence, then database. Any exception
        /// stops the remaining steps and is shown, so a failure can leave later fields null.
        /// </summary>
        public void Initialize(object application)
        {
            _application = application;

            try
            {
                var currentUILanguage = LanguageHelper.Instance.GetCurrentUILanguage();

                Thread.CurrentThread.CurrentUICulture = currentUILanguage;
                Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture;
                LocalizationSettings.Current.CultureChanged += Current_CultureChanged;


                // The native object is read back through the singleton, so this relies on
                // Initialize having been called on that same instance.
                this._inspectorsEvents = new OutlookInspectorsEvents(OutlookHelper.GetInstance().GetInspectors(GetApplication().NativeOutlookApplicationObject));
                this._inspectorsEvents.Advise();
                this._inspectorsEvents.OnNewInspector += _inspectorsEvents_OnNewInspector;

                _applicationEvents = new OutlookApplicationEvents(GetApplication().NativeOutlookApplicationObject);
                _applicationEvents.Advise();
                _applicationEvents.OnItemSend += _applicationEvents_OnItemSend;

                LicenseHelper.Instance.CheckForLicenseValidityAccordingToSchedule();

                if (!LicenseHelper.Instance.IsLicenseValid)
                {
                    // A pool thread does not take the caller's culture, so the lambda sets it
                    // again before opening the page after a two-second delay.
                    ThreadPool.QueueUserWorkItem((state) =>
                    {
                        Thread.Sleep(2000);
                        Thread.CurrentThread.CurrentUICulture = currentUILanguage;
                        Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture;
                        Process.Start(BrandHelper.Instance.BrandUnregisteredUrl);
                    });
                }

                // There are three cases. If the folder is missing, the folder, database and table
                // are created with no import. If the folder exists but the file is missing, the
                // database and table are created and the CSV rows are imported. If the file
                // exists, it is only registered.
                if (!SQLiteDbContext.IsDatabaseExists())
                {
                    var parentDirectoryName = new FileInfo(EmailToPasswordMappingsHelper.Instance.EmailToPasswordMappingsCsvFileName).DirectoryName;
                    var databasePath = Path.Combine(parentDirectoryName, @"Database.sqlite");

                    if (!Directory.Exists(parentDirectoryName))
                    {
                        Directory.CreateDirectory(parentDirectoryName);
                        SQLiteDbContext.CreateDatabase(databasePath);

                        var repository = new EmailPasswordMappingRepository();
                        repository.CreateTable();
                    }
                    else
                    {
                        if (!File.Exists(databasePath))
                        {
                            SQLiteDbContext.CreateDatabase(databasePath);

                            var repository = new EmailPasswordMappingRepository();
                            repository.CreateTable();

                            var emailPasswordMappings = EmailToPasswordMappingsHelper.Instance.LoadEmailToPasswordMappingsFromCsvFile();
                            // A row is kept when either field is non-empty. For example, ("a@x",
                            // "") is inserted, while ("", "") is dropped.
                            var emailPasswordMappingsToInsert = emailPasswordMappings
                                .Where(x => !string.IsNullOrEmpty(x.Email) || !string.IsNullOrEmpty(x.Password))
                                .Select(x => new BusinessObjects.EmailPasswordMapping() { Email = x.Email, Password = x.Password })
                                .ToList();

                            if (emailPasswordMappingsToInsert.Any())
                            {
                                repository.Insert(emailPasswordMappingsToInsert);
                            }
                        }
                        else
                        {
                            SQLiteDbContext.RegisterDatabase(databasePath);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every startup failure ends here and is shown; the add-in keeps loading in a
                // partly set-up state.
                Utils.ErrorHandler.ShowError(ex);
            }
        }

        /// <summary>
        /// Invalidating makes the ribbon request its labels again in the new language. The null
        /// checks cover a culture change that happens before InitRibbon.
        /// </summary>
        private void Current_CultureChanged()
        {
            GetApplication()?.RibbonUI?.NativeRibbonUIObject?.Invalidate();
        }

        private void _applicationEvents_OnItemSend(object Item, ref bool Cancel)
        {
            var outValue = false;
            // Only whether the property exists matters here. If it is found, with any value, the
            // send goes ahead without calling the factory.
            var areUserPropertiesFound = OutlookUserProperties.GetBoolUserProperty(Item, "UseDefaultEncrypt", ref outValue);

            if (!areUserPropertiesFound)
            {
                RibbonActions.RibbonActionFactory.GetInstance().OnItemSend(Item, false, ref Cancel);
            }
        }

        private void _inspectorsEvents_OnNewInspector(object Inspector)
        {
            // The ribbon is invalidated after the new window is stored, so its callbacks can read
            // it through CurrentInspector.
            _currentInspector = Inspector;
            GetApplication()?.RibbonUI?.NativeRibbonUIObject?.Invalidate();
        }

        /// <summary>
        /// Handlers are removed before Unadvise. The null checks cover an Initialize call that
        /// failed before the hooks were created.
        /// </summary>
        public void Done()
        {
            LocalizationSettings.Current.CultureChanged -= Current_CultureChanged;

            if (this._applicationEvents != null)
            {
                this._applicationEvents.OnItemSend -= _applicationEvents_OnItemSend;
                this._applicationEvents.Unadvise();
            }

            if (this._inspectorsEvents != null)
            {
                this._inspectorsEvents.OnNewInspector -= _inspectorsEvents_OnNewInspector;
                this._inspectorsEvents.Unadvise();
            }
        }

        public void InitRibbon(IRibbonUI ribbonUI)
        {
            this._ribbonUI = new OutlookRibbonUI(ribbonUI);
        }
    }
}
