/*
 * Keeps one open SQLite connection and a single reusable command for raw SQL, plus static helpers
 * that locate, create, register or copy the database file. The path comes from the registry and
 * falls back to a file under the user's application data folder. CreateTable, ExecuteQuery and
 * ExecuteNonQuery all reuse the same command. The last reader from ExecuteQuery is kept so that
 * Dispose can close it before it releases the command and the connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Text;

using evdeza.company.outlook.addin.Properties;
using evdeza.company.outlook.addin.Utils;

namespace evdeza.company.outlook.addin.DataAccess
{
    public class SQLiteDbContext : IDisposable
    {
        private readonly SQLiteConnection _connection;

        private readonly SQLiteCommand _command;
        private SQLiteDataReader _reader;

        /// <summary>
        /// True whenever the registry holds a non-empty path, even if no file exists there.
        /// </summary>
        private static bool _dbExists
        {
            get
            {
                var dbFilePath = RegistryUtility.GetDbFilePath();
                return !string.IsNullOrEmpty(dbFilePath);
            }
        }

        private static string _dbFilePath
        {
            get
            {
                var dbFilePath = RegistryUtility.GetDbFilePath();
                // An empty or missing registry value falls back to the default location under the
                // roaming application data folder.
                if (string.IsNullOrEmpty(dbFilePath))
                {
                    dbFilePath = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                        "Evdeza.Email", "Database.sqlite");
                }
                return dbFilePath;
            }
        }

        public SQLiteDbContext()
        {
            try
            {
                _connection = new SQLiteConnection($"Data Source={_dbFilePath};Version=3;");
                _connection.Open();
                _command = _connection.CreateCommand();
            }
            catch (SQLiteException e)
            {
                // Open failures are rethrown as a general exception whose message includes the
                // database path, with the SQLite error kept as the inner exception.
                var message = string.Format(Resources.WPF_Exception_Database_Permission, _dbFilePath);
                throw new Exception(message, e);
            }
        }

        #region Database compat with this instance

        public static bool IsDatabaseExists()
        {
            return _dbExists;
        }

        public static string GetDatabaseFilePath()
        {
            return _dbFilePath;
        }

        public static void RegisterDatabase(string dbFilePath)
        {
            RegistryUtility.SetDbFilePath(dbFilePath);
        }

        public static void CreateDatabase(string dbFilePath)
        {
            // An existing file is left alone and the registry is not updated in that case.
            if (!File.Exists(dbFilePath))
            {
                SQLiteConnection.CreateFile(dbFilePath);
                RegistryUtility.SetDbFilePath(dbFilePath);
            }
        }

        public static void MoveDatabase(string dbFilePath)
        {
            // The source file stays in place and any file at the target is overwritten. The
            // registry is repointed only if the copy succeeds.
            File.Copy(_dbFilePath, dbFilePath, true);
            RegistryUtility.SetDbFilePath(dbFilePath);
        }

        #endregion

        #region Good old CRUD

        public void CreateTable(SQLiteTable table)
        {
            // For a table named Mail with columns Id INTEGER and Subject TEXT, this builds CREATE
            // TABLE Mail (Id INTEGER, Subject TEXT), with names inserted as given.
            var createTableQueryBuilder = new StringBuilder($"CREATE TABLE {table.Name} ");

            var columnListWithType = new List<string>();
            foreach (var column in table.Columns)
            {
                columnListWithType.Add($"{column.Name} {column.Type}");
            }
            createTableQueryBuilder.Append($"({string.Join(", ", columnListWithType)})");

            _command.CommandText = createTableQueryBuilder.ToString();
            _command.ExecuteNonQuery();
        }

        public SQLiteDataReader ExecuteQuery(string query)
        {
            _command.CommandType = CommandType.Text;
            _command.CommandText = query;
            // The reader is stored as well, so Dispose closes it if the caller has not.
            _reader = _command.ExecuteReader();
            return _reader;
        }

        public void ExecuteNonQuery(string sql)
        {
            _command.CommandType = CommandType.Text;
            _command.CommandText = sql;
            _command.ExecuteNonQuery();
        }

        #endregion

        public void Dispose()
        {
            if (_reader != null && !_reader.IsClosed)
            {
                _reader.Close();
            }
            _command?.Dispose();
            _connection.Dispose();
        }

    }
}
