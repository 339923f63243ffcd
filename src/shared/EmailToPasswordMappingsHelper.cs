/*
 * Keeps a list of email-to-password pairs in a CSV file and converts between that file and
 * EmailToPasswordMapping objects through one shared instance. The file path is worked out on every
 * access from Preferences, falling back to a fixed file under the user's application data folder.
 * Saving writes a sep= line, an Email/Password header and one row per mapping. Loading creates the
 * file with only those first lines if it is missing, skips the first row read, and turns every
 * later row with at least two columns into a mapping. Reader and writer split on the current
 * culture's list separator, and errors are shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using CsvFile;
using System.Linq;

namespace evdeza.company.outlook.addin.shared
{
    public class EmailToPasswordMapping
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }

    public class EmailToPasswordMappingsHelper
    {
        /// <summary>
        /// Used when Preferences holds no folder; only the file name is shared with the configured
        /// case.
        /// </summary>
        private string EmailToPasswordMappingsDefaultCsvFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evdeza.Email", "EmailToPasswordMappingsCsvFile.csv");

        public string EmailToPasswordMappingsCsvFileName
        {
            get
            {
                string _emailToPasswordMappingsEmailToPasswordMappingsCsvFileName = Preferences.GetEmailToPasswordMappingsPath(null);
                // A configured value is treated as a folder, and the fixed file name is appended
                // to it.
                if (string.IsNullOrEmpty(_emailToPasswordMappingsEmailToPasswordMappingsCsvFileName))
                    _emailToPasswordMappingsEmailToPasswordMappingsCsvFileName = EmailToPasswordMappingsDefaultCsvFileName;
                else
                    _emailToPasswordMappingsEmailToPasswordMappingsCsvFileName = Path.Combine(Preferences.GetEmailToPasswordMappingsPath(null), "EmailToPasswordMappingsCsvFile.csv");
                return _emailToPasswordMappingsEmailToPasswordMappingsCsvFileName;
            }
        }

        private EmailToPasswordMappingsHelper() { }

        private static EmailToPasswordMappingsHelper _instance = new EmailToPasswordMappingsHelper();

        public static EmailToPasswordMappingsHelper Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Copies the current file into filePath under the same name, creating the folder if needed
        /// and overwriting any file already there. The source file stays in place, and nothing is
        /// copied when it doesn't exist.
        /// </summary>
        public void MoveEmailToPasswordMappingsCSVFile(string filePath)
        {
            FileInfo fileInfo = new FileInfo(EmailToPasswordMappingsCsvFileName);
            DirectoryInfo directoryInfo = new DirectoryInfo(filePath);
            if (!directoryInfo.Exists)
                directoryInfo.Create();
            if(fileInfo.Exists)
                File.Copy(fileInfo.FullName, Path.Combine(filePath, fileInfo.Name), true);
        }

        public void SaveEmailToPasswordMappingsToCsvFile(List<EmailToPasswordMapping> emailPasswordMappings)
        {
            List<List<string>> emailToPasswordMappingsColumnList = new List<List<string>>();
            foreach (EmailToPasswordMapping emailPasswordMapping in emailPasswordMappings)
            {
                List<string> emailToPasswordMappingsColumn = new List<string>();
                emailToPasswordMappingsColumn.Add(emailPasswordMapping.Email);
                emailToPasswordMappingsColumn.Add(emailPasswordMapping.Password);
                emailToPasswordMappingsColumnList.Add(emailToPasswordMappingsColumn);
            }
            SaveEmailToPasswordMappingsToCsvFile(emailToPasswordMappingsColumnList);
        }

        /// <summary>
        /// Null input writes nothing, and null rows inside the list are skipped.
        /// </summary>
        public void SaveEmailToPasswordMappingsToCsvFile(List<List<string>> columnsListToWrite)
        {
            if (columnsListToWrite != null)
            {
                List<List<string>> emailPasswordMappingsColumnsList = new List<List<string>>();

                FileInfo fileInfo = new FileInfo(EmailToPasswordMappingsCsvFileName);
                DirectoryInfo directoryInfo = new DirectoryInfo(fileInfo.DirectoryName);
                if (!directoryInfo.Exists)
                    directoryInfo.Create();

                // Create returns an open stream, which is disposed at once so the writer can open
                // the file afterwards.
                if (!fileInfo.Exists)
                    fileInfo.Create().Dispose();

                List<string> emailToPasswordMappingsHeaderColumn = new List<string>() { 
                            "Email",
                            "Password"
                            };
                emailPasswordMappingsColumnsList.Add(emailToPasswordMappingsHeaderColumn);

                foreach (List<string> contentColumn in columnsListToWrite)
                {
                    if (contentColumn != null)
                        emailPasswordMappingsColumnsList.Add(contentColumn);
                }

                WriteFile(emailPasswordMappingsColumnsList, EmailToPasswordMappingsCsvFileName, "sep=" + CultureInfo.CurrentCulture.TextInfo.ListSeparator.First().ToString());     // do not translate here (regional setting until now has no other delimiter than ;)
            }
        }

        public void SaveChangesToCsvFile(List<string> columns)
        {
            List<List<string>> columnsList = new List<List<string>>();
            // A null columns argument becomes a single null row, which the save skips, so
            // SaveChangesToCsvFile(null) writes only the sep= line and the header.
            columnsList.Add(columns);
            SaveEmailToPasswordMappingsToCsvFile(columnsList);
        }

        public List<EmailToPasswordMapping> LoadEmailToPasswordMappingsFromCsvFile()
        {
            List<EmailToPasswordMapping> emailPasswordMappings = new List<EmailToPasswordMapping>();

            List<List<string>> contentColumnsList = null;

            // A missing file is first created with just the sep= line and header, so ReadFile
            // finds a file to open.
            if (!File.Exists(EmailToPasswordMappingsCsvFileName))
                SaveChangesToCsvFile(null);

            contentColumnsList = ReadFile(EmailToPasswordMappingsCsvFileName);

            int headerRow = 0;
            foreach (var contentItem in contentColumnsList)
            {
                // Only the first row read is skipped; every row after it is treated as data.
                if (headerRow == 0)
                {
                    headerRow++;    // skip headers
                    continue;
                }

                if (contentItem.Count < 2)
                    continue;   // an empty line or a row without a password column

                EmailToPasswordMapping emailToPasswordMapping = new EmailToPasswordMapping();

                // Columns beyond the second are ignored.
                emailToPasswordMapping.Email = contentItem.ElementAt(0);
                emailToPasswordMapping.Password = contentItem.ElementAt(1);

                emailPasswordMappings.Add(emailToPasswordMapping);
            }

            return emailPasswordMappings;
        }

        public List<List<string>> ReadFile(string filename)
        {
            List<List<string>> contentColumnsList = new List<List<string>>();
            try
            {
                List<string> columns = new List<string>();
                // The delimiter must match the one WriteFile uses, so a file written under one
                // regional list separator and read under another splits its rows differently.
                using (CsvFileReader reader = new CsvFileReader(filename, EmptyLineBehavior.NoColumns) { Delimiter = CultureInfo.CurrentCulture.TextInfo.ListSeparator.First() })       // need regional list separator here otherwise it can't read succesffully
                {
                    // The same columns list is passed to every ReadRow call, so each row is copied
                    // into a new list; keeping columns itself would leave every entry pointing at
                    // one list.
                    while (reader.ReadRow(columns))
                    {
                        List<string> contentColumns = columns.Clone().ToList();
                        contentColumnsList.Add(contentColumns);
                    }
                }
            }
            catch (Exception ex)
            {
                // After an error, the rows read so far are still returned, possibly none.
                MessageBox.Show(string.Format("Error reading from {0}.\r\n\r\n{1}",
                    filename, ex.Message));
            }
            finally
            {
            }
            return contentColumnsList;
        }

        /// <summary>
        /// Returns true once all rows are written, and false after showing the error.
        /// </summary>
        private bool WriteFile(List<List<string>> columnsList, string filename, string firstRowString)
        {
            try
            {
                using (CsvFileWriter writer = new CsvFileWriter(filename) { Delimiter = CultureInfo.CurrentCulture.TextInfo.ListSeparator.First() })         // need regional list separator here otherwise the combination can be wrong here
                {
                    if (!string.IsNullOrEmpty(firstRowString))
                        writer.WriteRow(firstRowString);
                    foreach (var columns in columnsList)
                    {
                        writer.WriteRow(columns);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Error writing to {0}.\r\n\r\n{1}",
                    filename, ex.Message));
            }
            finally
            {
            }
            return false;
        }
    }
}
