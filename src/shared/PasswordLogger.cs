/*
 * Keeps a semicolon-separated change log in a CSV file under the user's roaming application data
 * folder, reached through one shared instance. The LogItem overload turns each item into a row of
 * timestamp, two masked password columns, index and project name. All three overloads end in the
 * list-of-rows overload. That overload reads any existing file back into memory, or creates the
 * folder and file with a header row. It then appends the new rows and rewrites the whole file
 * through WriteFile, and read or write errors appear in a message box instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace evdeza.company.outlook.addin.shared
{
    public class PasswordLogger
    {
        /// <summary>
        /// Folder of the log file; every path in this class is built by combining it with the file
        /// name passed in.
        /// </summary>
        public string EvdezaEmailAppDataPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            "Evdeza.Email");

        /// <summary>
        /// The static readonly field plus the private constructor mean Instance is the only way to
        /// get a PasswordLogger, so all callers share one object and its EvdezaEmailAppDataPath.
        /// </summary>
        private static readonly PasswordLogger _instance=new PasswordLogger();
        private PasswordLogger() { }

        public static PasswordLogger Instance { get { return _instance;} }

        public void SaveChangesToLogFile(List<LogItem> logItems)
        {
            List<List<string>> columnsToLog = new List<List<string>>();

            foreach (LogItem logItem in logItems)
            {
                List<string> colums = new List<string>();

                // DateTime.Now is read again for each item, so rows built in one call can carry
                // different seconds.
                colums.Add(string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now));
                // The passwords themselves are not written to the log.
                colums.Add("********");
                colums.Add("********");
                // Column order has to match the header written for a new file: Date, OldPwd,
                // NewPwd, Number, ProjectName.
                colums.Add(logItem.Index.ToString());
                colums.Add(logItem.ProjectName);

                columnsToLog.Add(colums);
            }

            SaveChangesToLogFile(columnsToLog, "EvdezaEmailPasswordChangeLogFile.csv");
        }

        public void SaveChangesToLogFile(List<string> columns, string filename)
        {
            List<List<string>> columnsList = new List<List<string>>();
            // Wraps one row as a one-row list so it goes through the same read, append and rewrite
            // path as a batch.
            columnsList.Add(columns);
            SaveChangesToLogFile(columnsList, filename);
        }

        public void SaveChangesToLogFile(List<List<string>> columnsListToWrite, string filename)
        {
            // A null or empty batch returns before any disk access, so no folder, file or header
            // row is created for it.
            if (columnsListToWrite != null && columnsListToWrite.Count > 0)
            {
                List<List<string>> columnsList = new List<List<string>>();

                if (File.Exists(Path.Combine(EvdezaEmailAppDataPath, filename)))
                {
                    columnsList = ReadFile(Path.Combine(EvdezaEmailAppDataPath, filename));
                    if (columnsList == null)
                        return;     // the earlier log could not be read: it is not overwritten
                }
                else
                {
                    FileInfo fileInfo = new FileInfo(Path.Combine(EvdezaEmailAppDataPath, filename));
                    DirectoryInfo directoryInfo = new DirectoryInfo(EvdezaEmailAppDataPath);

                    if (!directoryInfo.Exists)
                    {
                        directoryInfo.Create();
                    }

                    if (!fileInfo.Exists)
                    {
                        // FileInfo.Create returns an open FileStream; disposing it at once
                        // releases the handle before WriteFile opens the same path.
                        fileInfo.Create().Dispose();
                    }

                    List<string> firstRowColumns = new List<string>()
                    {
                        "Date",
                        "OldPwd",
                        "NewPwd",
                        "Number",
                        "ProjectName"
                    };
                    columnsList.Add(firstRowColumns);
                }

                foreach (List<string> columns in columnsListToWrite)
                {
                    columnsList.Add(columns);
                }

                // The full file is rewritten on each call: earlier rows, then the new ones, with
                // sep=; passed as the first row.
                WriteFile(columnsList, Path.Combine(EvdezaEmailAppDataPath, filename), "sep=;");
            }
        }

        public List<List<string>> ReadFile(string filename)
        {
            List<List<string>> columnsList = new List<List<string>>();

            try
            {
                List<string> columns = new List<string>();

                // The semicolon delimiter matches the one WriteFile uses, so rows written here
                // read back with the same columns.
                using (var r = new CsvFile.CsvFileReader(filename, CsvFile.EmptyLineBehavior.NoColumns) { Delimiter =';'})
                {
                    while (r.ReadRow(columns))
                    {
                        // The same columns list is passed to every ReadRow call; ToList gives each
                        // stored row its own list, so later reads cannot change rows already
                        // added.
                        List<string> columnsToAdd = EvdezaEmailExtensions.Clone(columns).ToList();
                        columnsList.Add(columnsToAdd);
                    }
                }
            }
            catch (Exception x)
            {
                System.Windows.Forms.MessageBox.Show(String.Format("Error reading from {0}.\r\n\r\n{1}", filename, x.Message));
                return null;
            }

            return columnsList;
        }

        /// <summary>
        /// Returns true only when every row was written; any exception is shown in a message box
        /// and false is returned.
        /// </summary>
        private bool WriteFile(List<List<string>> columnsList, string filename, string firstRowString)
        {
            try
            {
                using (var w = new CsvFile.CsvFileWriter(filename) { Delimiter = ';'})
                {
                    if (!string.IsNullOrEmpty(firstRowString))
                    {
                        w.WriteRow(firstRowString);
                    }
                    foreach (var columns in columnsList)
                    {
                        w.WriteRow(columns);
                    }
                }
                return true;
            }
            catch (Exception x)
            {
                System.Windows.Forms.MessageBox.Show(String.Format("Error writing to {0}.\r\n\r\n{1}", filename, x.Message));
            }

            return false;
        }


    }

    public class LogItem
    {
        public bool IsChanged = false;
        public int Index;
        public string ProjectName;
        public string OldPassword;
        public string NewPassword;
    }
}
