/*
 * Reads a named column from a SQLite reader, returning default(T) for null or DBNull and otherwise
 * casting the raw value to T.
 */
using System;
using System.Data.SQLite;
using System.Runtime.CompilerServices;

namespace evdeza.company.outlook.addin.DataAccess
{
    public static class Extensions
    {
        public static T GetValueOrDefault<T>(this SQLiteDataReader reader, string column)
        {
            int ordinal = reader.GetOrdinal(column);
            var val = reader.GetValue(ordinal);

            return (val == null || val == DBNull.Value) ? default(T): (T)val;
        }
    }
}
