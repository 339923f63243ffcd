/*
 * Appends password-change rows to a semicolon-delimited CSV log under the user's roaming
 * application-data folder, through one shared instance. The LogItem overload turns each item into
 * a row of timestamp, two masked password columns, index and project name. Every overload ends in
 * the list-of-rows overload. That overload reads the existing file back in full, adds the new rows
 * and rewrites the whole file, and it creates the folder, the file and a header row when the file
 * is new. ReadFile and WriteFile show failures in a message box instead of throwing.
 */
using CsvFile;
using evdeza.company.outlook.addin.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace evdeza.company.outlook.addin.BusinessObjects.Helpers
{
    public class PasswordLogHelper
    {
        /// <summary>
        /// A public instance field read at each call, so changing it redirects every later read,
        /// create and write.
        /// </summary>
        public string EvdezaEmailAppDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Evdeza.Email");


        private PasswordLogHelper() { }

        /// <summary>
        /// Created by the static initializer; the private constructor makes this the only instance.
        /// </summary>
        private static PasswordLogHelper _instance = new PasswordLogHelper();

        public static PasswordLogHelper Instance
        {
            get
            {
                return _instance;
            }
        }


        /// <summary>
        /// Every item becomes a row whether or not IsChanged is set; the column order matches the
        /// header written for a new file.
        /// </summary>
        public void SaveChangesToLogFile(List<LogItem> logItems)
        {
            List<List<string>> columnsListToWrite = new List<List<string>>();

            foreach (LogItem item in logItems)
            {
                List<string> columns = new List<string>();
                // Local time in year-month-day hour:minute:second form, read again for each item.
                columns.Add(string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now));
                // The passwords themselves are not written to the log.
                columns.Add("********");
                columns.Add("********");
                columns.Add(item.Index.ToString());
                columns.Add(item.ProjectName);

                columnsListToWrite.Add(columns);
            }

            SaveChangesToLogFile(columnsListToWrite, "EvdezaEmailPasswordChangeLogFile.csv");
        }


        /// <summary>
        /// Wraps a single row so that it follows the same read, append and rewrite path as a batch.
        /// </summary>
        public void SaveChangesToLogFile(List<string> columns, string filename)
        {
            List<List<string>> csvList = new List<List<string>>();
            csvList.Add(columns);

            SaveChangesToLogFile(csvList, filename);
        }

        public void SaveChangesToLogFile(List<List<string>> columnsListToWrite, string filename)
        {
            // Null or empty input writes nothing, and creates neither the folder nor the file.
            if (columnsListToWrite != null && columnsListToWrite.Count > 0)
            {
                List<List<string>> csvList = new List<List<string>>();

                // An existing file is read back in full because WriteFile rewrites the whole file
                // rather than appending.
                if (File.Exists(Path.Combine(EvdezaEmailAppDataPath, filename)))
                {
                    csvList = ReadFile(Path.Combine(EvdezaEmailAppDataPath, filename));
                    if (csvList == null)
                    {
                        // The earlier log could not be read: it is not overwritten.
                        return;
                    }
                }
                else
                {
                    // New file: the folder and an empty file are created before the header row is
                    // queued.
                    FileInfo csvFileInfo = new FileInfo(Path.Combine(EvdezaEmailAppDataPath, filename));

                    DirectoryInfo directory = new DirectoryInfo(EvdezaEmailAppDataPath);
                    if (!directory.Exists)
                    {
                        directory.Create();
                    }

                    if (!csvFileInfo.Exists)
                    {
                        // Create returns an open stream; disposing it at once frees the file for
                        // CsvFileWriter.
                        csvFileInfo.Create().Dispose();
                    }

                    // Header row, added only for a new file.
                    List<string> columns = new List<string>() { "Date", "OldPwd", "NewPwd", "Number", "ProjectName" };
                    csvList.Add(columns);
                }

                foreach (var columns in columnsListToWrite)
                {
                    csvList.Add(columns);
                }

                // Old rows plus new rows are written back, with a line naming the delimiter
                // written first.
                WriteFile(csvList, Path.Combine(EvdezaEmailAppDataPath, filename), "sep=;");
            }
        }

        /// <summary>
        /// Returns every row as its own list. On failure it shows a message box and returns null,
        /// which the caller takes as the signal not to overwrite the file.
        /// </summary>
        public List<List<string>> ReadFile(string filename)
        {
            List<List<string>> rows = new List<List<string>>();

            try
            {
                List<string> row = new List<string>();
                // NoColumns turns a blank line into an empty row, which is kept.
                using (CsvFileReader reader = new CsvFileReader(filename, EmptyLineBehavior.NoColumns))
                {
                    reader.Delimiter = ';';

                    while (reader.ReadRow(row))
                    {
                        // ToList builds a new list for each kept row, since the same row object is
                        // passed to every ReadRow call.
                        List<string> r = row.Clone().ToList();

                        rows.Add(r);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Error reading from {0}.\r\n\r\n{1}", filename, ex.Message));
                return null;
            }

            return rows;
        }

        /// <summary>
        /// Returns true once every row is written and the writer is closed, or false after the
        /// error has been shown.
        /// </summary>
        private bool WriteFile(List<List<string>> columnsList, string filename, string firstRowString = null)
        {
            try
            {
                using (CsvFileWriter writer = new CsvFileWriter(filename))
                {
                    writer.Delimiter = ';';

                    if (!string.IsNullOrEmpty(firstRowString))
                    {
                        // Written as its own row ahead of the data rows.
                        writer.WriteRow(firstRowString);
                    }

                    foreach (var row in columnsList)
                    {
                        writer.WriteRow(row);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(string.Format("Error writing to {0}.\r\n\r\n{1}", filename, ex.Message));
            }
            return false;
        }
    }

}
