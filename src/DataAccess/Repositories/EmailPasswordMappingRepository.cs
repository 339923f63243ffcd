/*
 * Stores email-to-password pairs in an SQLite table and reads them back. Each method opens its own
 * SQLiteDbContext and disposes it on exit, so no connection is shared between calls. CreateTable
 * defines the Email and Password columns that the other methods read and write by name. Values are
 * written straight into the SQL text, with single quotes doubled.
 */
using System.Collections.Generic;
using System.Text;
using evdeza.company.outlook.addin.BusinessObjects;

namespace evdeza.company.outlook.addin.DataAccess.Repositories
{
    public class EmailPasswordMappingRepository : IRepository<EmailPasswordMapping, string>
    {
        /// <summary>
        /// Interpolated into every statement below, so it must stay a plain identifier.
        /// </summary>
        public string TableName => "EmailPasswordMapping";

        /// <summary>
        /// The column names here must match those used by GetAll, GetSingle and Insert.
        /// </summary>
        public void CreateTable()
        {
            using (var dbContext = new SQLiteDbContext())
            {
                var table = new SQLiteTable(TableName);
                table.AddColumn("Email", "NVARCHAR(255)");
                table.AddColumn("Password", "NVARCHAR(255)");
                dbContext.CreateTable(table);
            }
        }

        public List<EmailPasswordMapping> GetAll()
        {
            var list = new List<EmailPasswordMapping>();

            using (var dbContext = new SQLiteDbContext())
            {
                var strSql = $"SELECT * FROM {TableName}";
                var reader = dbContext.ExecuteQuery(strSql);
                while (reader.Read())
                    list.Add(new EmailPasswordMapping
                    {
                        Email = reader.GetValueOrDefault<string>("Email"),
                        Password = reader.GetValueOrDefault<string>("Password")
                    });
                return list;
            }
        }

        public EmailPasswordMapping GetSingle(string key)
        {
            EmailPasswordMapping obj = null;

            using (var dbContext = new SQLiteDbContext())
            {
                var strSql = $"SELECT * FROM {TableName} WHERE LOWER(Email) = LOWER('{key?.Replace("'", "''")}') LIMIT 1";
                var reader = dbContext.ExecuteQuery(strSql);
                // With LIMIT 1 this loop runs at most once; if nothing matches, obj stays null and
                // null is returned.
                while (reader.Read())
                    obj = new EmailPasswordMapping
                    {
                        Email = reader.GetValueOrDefault<string>("Email"),
                        Password = reader.GetValueOrDefault<string>("Password")
                    };
                return obj;
            }
        }

        public void DeleteAll()
        {
            using (var dbContext = new SQLiteDbContext())
            {
                // Removes every row but keeps the table, so Insert can follow without CreateTable.
                var strSql = $"DELETE FROM {TableName}";
                dbContext.ExecuteNonQuery(strSql);
            }
        }

        public void Insert(List<EmailPasswordMapping> items)
        {
            // Without this return, the statement would end in VALUES with no tuples, which is
            // invalid SQL; a null list throws here.
            if (items.Count == 0)
                return;

            using (var dbContext = new SQLiteDbContext())
            {
                var lstStrSqls = new List<string>();
                var strSql = new StringBuilder(
                        $"INSERT INTO {TableName} (Email, Password) VALUES")
                    .AppendLine();
                foreach (var item in items)
                {
                    // A null Email or Password interpolates as an empty string, so it is stored as
                    // '' rather than NULL.
                    lstStrSqls.Add($"('{item.Email?.Replace("'", "''")}', '{item.Password?.Replace("'", "''")}')");
                }

                // Two items give "INSERT INTO EmailPasswordMapping (Email, Password) VALUES", a
                // line break, then "('a', 'x'), ('b', 'y')", all sent as one statement.
                strSql.Append(string.Join(", ", lstStrSqls));
                dbContext.ExecuteNonQuery(strSql.ToString());
            }
        }
    }
}
