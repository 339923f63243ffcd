/*
 * Holds a table name and its ordered column name and type pairs, which SQLiteDbContext.CreateTable
 * turns into a CREATE TABLE statement.
 */
using System.Collections.Generic;

namespace evdeza.company.outlook.addin.DataAccess
{
    public class SQLiteTable
    {
        public string Name { get; private set; }
        public List<Column> Columns { get; private set; }

        public SQLiteTable(string name)
        {
            Name = name;
            Columns = new List<Column>();
        }

        /// <summary>
        /// Columns follow the order of the calls, and duplicate names are accepted as given.
        /// </summary>
        public void AddColumn(string name, string type)
        {
            Columns.Add(new Column(name, type));
        }

        public class Column
        {
            public string Name { get; private set; }
            public string Type { get; private set; }

            public Column(string name, string type)
            {
                Name = name;
                Type = type;
            }
        }
    }
}
