/*
 * ReadRow fills a list the caller owns with one record per call and returns false at end of input.
 * A single StreamReader and a first-line flag persist across calls, so rows are read in order, and
 * one quoted field may take several physical lines. The reader detects a byte-order mark and
 * otherwise uses UTF-8.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace CsvFile
{
    /// <summary>
    /// Reads rows of a CSV file. Fields may be quoted; a quoted field may hold the delimiter,
    /// doubled quotes and line breaks. A first line "sep=x" (written for Excel) is skipped.
    /// </summary>
    public class CsvFileReader : IDisposable
    {
        private const char Quote = '"';

        private readonly StreamReader _reader;
        private readonly EmptyLineBehavior _emptyLineBehavior;
        /// <summary>
        /// Cleared by the first line read, whether or not it was a sep= line, so only the very
        /// first line can be skipped that way.
        /// </summary>
        private bool _firstLine = true;

        public char Delimiter { get; set; }

        public CsvFileReader(string path, EmptyLineBehavior emptyLineBehavior = EmptyLineBehavior.Ignore)
        {
            _reader = new StreamReader(path, Encoding.UTF8, true);
            _emptyLineBehavior = emptyLineBehavior;
            Delimiter = ',';
        }

        public bool ReadRow(List<string> columns)
        {
            // Cleared even when false is returned, so the caller never sees stale columns at end
            // of file.
            columns.Clear();
            string line;
            while (true)
            {
                line = _reader.ReadLine();
                if (line == null)
                    return false;
                if (_firstLine)
                {
                    _firstLine = false;
                    if (line.StartsWith("sep=", StringComparison.OrdinalIgnoreCase))
                        continue;
                }
                if (line.Length > 0)
                    break;
                // Ignore has no case here, so it falls out of the switch and the loop reads the
                // next line.
                switch (_emptyLineBehavior)
                {
                    case EmptyLineBehavior.NoColumns:
                        return true;
                    case EmptyLineBehavior.EmptyColumn:
                        columns.Add(string.Empty);
                        return true;
                    case EmptyLineBehavior.EndOfFile:
                        return false;
                }
            }

            var field = new StringBuilder();
            int pos = 0;
            while (true)
            {
                // Example: a,"b,""c""",d gives a, then b,"c", then d. A trailing delimiter, as in
                // a, gives a final empty column.
                if (pos < line.Length && line[pos] == Quote)
                {
                    pos++;
                    while (true)
                    {
                        if (pos == line.Length)
                        {
                            // The quoted field goes on in the next line.
                            string next = _reader.ReadLine();
                            // At end of file an unclosed quoted field keeps what was read and the
                            // row ends. Otherwise lines are joined with Environment.NewLine.
                            if (next == null)
                                break;
                            field.Append(Environment.NewLine);
                            line = next;
                            pos = 0;
                            continue;
                        }
                        if (line[pos] == Quote)
                        {
                            if (pos + 1 < line.Length && line[pos + 1] == Quote)
                            {
                                field.Append(Quote);
                                pos += 2;
                                continue;
                            }
                            pos++;
                            break;
                        }
                        field.Append(line[pos++]);
                    }
                }
                // Text after a closing quote, up to the next delimiter, joins the same field, so
                // "ab"c reads as abc.
                while (pos < line.Length && line[pos] != Delimiter)
                    field.Append(line[pos++]);

                columns.Add(field.ToString());
                field.Clear();
                if (pos >= line.Length)
                    return true;
                pos++;
            }
        }

        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}
