using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace CsvFile
{
    /// <summary>
    /// Writes rows of a CSV file, quoting a field that holds the delimiter, a quote, a line break
    /// or leading or trailing spaces.
    /// </summary>
    public class CsvFileWriter : IDisposable
    {
        private const char Quote = '"';

        private readonly StreamWriter _writer;

        public char Delimiter { get; set; }

        public CsvFileWriter(string path)
        {
            _writer = new StreamWriter(path, false, new UTF8Encoding(false));
            Delimiter = ',';
        }

        public void WriteRow(List<string> columns)
        {
            _writer.WriteLine(string.Join(Delimiter.ToString(), columns.Select(Encode)));
        }

        public void WriteRow(string line)
        {
            _writer.WriteLine(line);
        }

        private string Encode(string field)
        {
            if (string.IsNullOrEmpty(field))
                return string.Empty;
            if (field.IndexOfAny(new[] { Delimiter, Quote, '\r', '\n' }) < 0 && field.Trim() == field)
                return field;
            return Quote + field.Replace("\"", "\"\"") + Quote;
        }

        public void Dispose()
        {
            _writer.Dispose();
        }
    }
}
