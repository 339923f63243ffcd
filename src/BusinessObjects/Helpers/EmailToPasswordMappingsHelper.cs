/*
 * Keeps the email-to-password table in a CSV file and looks up the password for a mail item's
 * single recipient. The file path comes from a registry folder or a default under the roaming
 * application data folder, and it is recomputed on every access. Saving writes a "sep=," line, an
 * "Email,Password" header and the given rows. Loading first creates a header-only file when none
 * exists, then tries up to three delimiters until every row has two columns.
 * GetEmailMappedPassword looks passwords up through EmailPasswordMappingRepository, not through
 * the CSV readers here.
 */
using evdeza.company.outlook.addin.BusinessObjects.Helpers;
using evdeza.company.outlook.addin.DataAccess.Repositories;
using evdeza.company.outlook.addin.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace evdeza.company.outlook.addin.BusinessObjects.Helpers
{    
    public class EmailToPasswordMappingsHelper
    {
        public String EmailToPasswordMappingsCsvFileName
        {
            get
            {
                // A stored registry value is treated as a folder, and the fixed file name is
                // appended to it; an empty or missing value falls back to the default path.
                String emailToPasswordMappingsCsvFileName = RegistryUtility.GetEmailToPasswordMappingsPath();
                if (String.IsNullOrEmpty(emailToPasswordMappingsCsvFileName))
                {
                    emailToPasswordMappingsCsvFileName = EmailToPasswordMappingsDefaultCsvFileName;
                }
                else
                {
                    emailToPasswordMappingsCsvFileName = Path.Combine(RegistryUtility.GetEmailToPasswordMappingsPath(), "EmailToPasswordMappingsCsvFile.csv");
                }
                return emailToPasswordMappingsCsvFileName;
            }
        }

        private string EmailToPasswordMappingsDefaultCsvFileName = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Evdeza.Email", "EmailToPasswordMappingsCsvFile.csv");
        private EmailToPasswordMappingsHelper() { }

        private static EmailToPasswordMappingsHelper _instance = new EmailToPasswordMappingsHelper();
        public static EmailToPasswordMappingsHelper Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Copies the current file into filePath under the same name, overwriting any existing copy
        /// and creating the folder first. The source stays in place, and nothing is copied when it
        /// does not exist.
        /// </summary>
        public void MoveEmailToPasswordMappingsCSVFile(string filePath)
        {
            FileInfo emailToPasswordMappingsCSVFile = new FileInfo(EmailToPasswordMappingsCsvFileName);                        
            DirectoryInfo filePathDir = new DirectoryInfo(filePath);
            if (!filePathDir.Exists)
            {
                filePathDir.Create();
            }
            if (emailToPasswordMappingsCSVFile.Exists)
            {
                File.Copy(emailToPasswordMappingsCSVFile.FullName, Path.Combine(filePath, emailToPasswordMappingsCSVFile.Name),true);                                
            }
        }

        public void SaveEmailToPasswordMappingsToCsvFile(List<EmailToPasswordMapping> emailPasswordMappings)
        {
            List<List<string>> mappingsToSave = new List<List<string>>();
            foreach (EmailToPasswordMapping emailPasswordMapping in emailPasswordMappings)
            {
                List<string> mappingToSave = new List<string>();
                mappingToSave.Add(emailPasswordMapping.Email);
                mappingToSave.Add(emailPasswordMapping.Password);
                mappingsToSave.Add(mappingToSave);
            }
            SaveEmailToPasswordMappingsToCsvFile(mappingsToSave);
        }

        /// <summary>
        /// A null outer list writes nothing. Null rows inside it are skipped, so a list holding
        /// only null writes just the header.
        /// </summary>
        public void SaveEmailToPasswordMappingsToCsvFile(List<List<string>> columnsListToWrite)
        {
            if (columnsListToWrite != null)
            {
                List<List<string>> columnsList = new List<List<string>>();
                FileInfo fileInfo = new FileInfo(EmailToPasswordMappingsCsvFileName);
                DirectoryInfo directory = new DirectoryInfo(fileInfo.DirectoryName);
                if (!directory.Exists)
                {
                    directory.Create();
                }
                if (!fileInfo.Exists)
                {
                    // FileInfo.Create returns an open stream, which is disposed at once so the
                    // writer can open the file afterwards.
                    fileInfo.Create().Dispose();
                }
                List<string> firstRowsColumns = new List<string>() { "Email", "Password" };
                columnsList.Add(firstRowsColumns);
                foreach (List<string> stringsToSave in columnsListToWrite)
                {
                    if (stringsToSave != null)
                    {
                        columnsList.Add(stringsToSave);
                    }
                }
                // The "sep=," text is passed as the separate first row, ahead of the header and
                // the data rows.
                WriteFile(columnsList, EmailToPasswordMappingsCsvFileName, "sep=,", ',');
            }
        }

        /// <summary>
        /// Writes the header plus this one row. LoadEmailToPasswordMappingsFromCsvFile passes null
        /// here, which the save method skips, so the new file holds only the header.
        /// </summary>
        public void SaveChangesToCsvFile(List<string> columns)
        {
            List<List<string>> emailPasswordMappingsToSave = new List<List<string>>();
            emailPasswordMappingsToSave.Add(columns);

            SaveEmailToPasswordMappingsToCsvFile(emailPasswordMappingsToSave);
        }

        public List<EmailToPasswordMapping> LoadEmailToPasswordMappingsFromCsvFile()
        {
            List<EmailToPasswordMapping> result = new List<EmailToPasswordMapping>();

            List<List<string>> rows = null;
            if (!File.Exists(EmailToPasswordMappingsCsvFileName))
            {
                SaveChangesToCsvFile(null);
            }
            // Each retry rereads the whole file. A file written with ';' reads as one column per
            // row when split on ',', and is accepted on the second or third pass depending on the
            // culture's list separator.
            rows = ReadFile(EmailToPasswordMappingsCsvFileName, ',');

            // Any is false on an empty list, so a file with no rows gives an empty result without
            // retries.
            if (rows.Any(r => r.Count != 2))
            {
                rows = ReadFile(EmailToPasswordMappingsCsvFileName, System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator.First());
            }

            if (rows.Any(r => r.Count != 2))
            {
                rows = ReadFile(EmailToPasswordMappingsCsvFileName, ';');
            }


            if (rows.Any(r => r.Count != 2))
            {                
                // When no delimiter gives exactly two columns on every row, an error is shown and
                // an empty list is returned.
                System.Windows.Forms.MessageBox.Show(Properties.Resources.SomethingWentWrongWithEmailToPasswordMappingLoadingText);
            }
            else
            {
                int titleRowIndex = 0;
                foreach (List<string> row in rows)
                {
                    // Only the first row read is skipped as a title row; every later row becomes a
                    // mapping.
                    if (titleRowIndex == 0)
                    {
                        titleRowIndex++;                        
                    }
                    else
                    {
                        EmailToPasswordMapping mapping = new EmailToPasswordMapping();
                        mapping.Email = row.ElementAt(0);
                        mapping.Password = row.ElementAt(1);
                        result.Add(mapping);
                    }
                }                
            }

            return result;
        }

        /// <summary>
        /// Errors are shown in a message box, and the rows read before the failure are returned;
        /// the result is never null.
        /// </summary>
        public List<List<string>> ReadFile(string filename, char delimiter)
        {
            List<List<string>> rows = new List<List<string>>();
            try
            {
                using (CsvFile.CsvFileReader reader = new CsvFile.CsvFileReader(filename, CsvFile.EmptyLineBehavior.NoColumns) { Delimiter = delimiter })
                {
                    List<string> columns = new List<string>();
                    while (reader.ReadRow(columns))
                    {
                        // The same columns list is passed to every ReadRow call, so each row is
                        // copied before it is stored.
                        List<string> row = columns.Clone<string>().ToList();
                        rows.Add(row);
                    }
                }
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(string.Format("Error reading from {0}.\r\n\r\n{1}", filename, exc.Message));
            }
            finally
            {
            }

            return rows;
        }

        /// <summary>
        /// Returns true once every row is written. If an exception occurs it shows the message and
        /// returns false.
        /// </summary>
        private bool WriteFile(List<List<string>> columnsList, string filename, string firstRowString, char delimiter)
        {            
            try
            {                
                using (CsvFile.CsvFileWriter writer = new CsvFile.CsvFileWriter(filename) { Delimiter = delimiter})
                {
                    if (!string.IsNullOrEmpty(firstRowString))
                    {
                        writer.WriteRow(firstRowString);
                    }
                    foreach (List<string> columns in columnsList)
                    {
                        writer.WriteRow(columns);
                    }
                }
                return true;
            }
            catch (Exception exc)
            {
                System.Windows.Forms.MessageBox.Show(string.Format("Error writing to {0}.\r\n\r\n{1}", filename, exc.Message));
            }
            finally
            {
            }
            return false;
        }

        #region Evdeza Email
        /// <summary>
        /// Returns null for a null item and the empty string when there is not exactly one
        /// recipient, nothing matches or any step throws; otherwise it returns the stored password.
        /// </summary>
        public string GetEmailMappedPassword(object item)
        {
            if (item == null)
                return null;

            string resultPassword = String.Empty;            
            object itemRecipients = BindingUtil.GetProperty(item, "Recipients");
            if (itemRecipients != null)
            {
                // Count is read through late binding and parsed from its string form.
                int itemRecipientsCount = int.Parse(BindingUtil.GetProperty(itemRecipients, "Count").ToString());
                if (itemRecipientsCount == 1)
                {
                    try
                    {
                        // Outlook collections are 1-based, so the only recipient is at index 1.
                        object uniqueItemRecipient = BindingUtil.GetProperty(itemRecipients, "Item", 1);
                        string uniqueItemRecipientAddress = BindingUtil.GetProperty(uniqueItemRecipient, "Address").ToString();
                        if (!String.IsNullOrEmpty(uniqueItemRecipientAddress))
                        {
                            EmailPasswordMappingRepository emailPasswordMappingRepository = new EmailPasswordMappingRepository();

                            EmailPasswordMapping emailPasswordMapping = emailPasswordMappingRepository.GetSingle(uniqueItemRecipientAddress);
                            if (emailPasswordMapping == null)
                            {
                                // The full address is tried first, then the part from '@' onward,
                                // so an entry stored as "@host" covers every address at that host.
                                // An address without '@' makes Substring throw, and the catch
                                // turns that into an empty result.
                                string uniqueItemRecipientDomain = uniqueItemRecipientAddress.Substring(uniqueItemRecipientAddress.IndexOf('@'));                                
                                emailPasswordMapping = emailPasswordMappingRepository.GetSingle(uniqueItemRecipientDomain);
                            }

                            if (emailPasswordMapping != null)
                            {
                                resultPassword = emailPasswordMapping.Password;
                            }
                        }
                    }
                    catch (Exception) { }
                }                
            }                   

            return resultPassword;
        }
        #endregion
    }
    
    /// <summary>
    /// One CSV row: column 0 is Email and column 1 is Password.
    /// </summary>
    public class EmailToPasswordMapping
    {
        public String Email { get; set; }
        public String Password { get; set; }        
    }
}
