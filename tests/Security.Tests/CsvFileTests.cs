/*
 * Tests CsvFileReader on its own and the CSV saving and loading of e-mail-to-password mappings
 * done by EmailToPasswordMappingsHelper. Read writes the given text to a file through the test
 * base class and gathers each row the reader produces. The mapping tests first point the mappings
 * path at Temp, so each one writes and reads its own EmailToPasswordMappingsCsvFile.csv. Together
 * they cover the leading sep= line, quoting, the four empty-line behaviours, an exact round trip,
 * loading a semicolon file and refusing a file whose columns differ.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CsvFile;
using evdeza.company.outlook.addin.BusinessObjects.Helpers;
using evdeza.company.outlook.addin.Utils;
using Xunit;

namespace Security.Tests
{
    public class CsvFileTests : AddinTest
    {
        private List<List<string>> Read(string content, EmptyLineBehavior behavior, char delimiter = ',')
        {
            var path = File("read.csv", System.Text.Encoding.UTF8.GetBytes(content));
            var rows = new List<List<string>>();
            using (var reader = new CsvFileReader(path, behavior) { Delimiter = delimiter })
            {
                var row = new List<string>();
                // The same row list is handed to every ReadRow call, so each row is copied; adding
                // row itself would store one list object many times over.
                while (reader.ReadRow(row))
                    rows.Add(row.ToList());
            }
            return rows;
        }

        [Fact]
        public void ReaderSkipsTheSepLineAndUnquotesFields()
        {
            // The "sep=;" line yields no row, the quoted "a;b" keeps its semicolon, a doubled
            // quote becomes one quote and the line break inside quotes stays in the field, which
            // leaves exactly two rows.
            var rows = Read("sep=;\nname;\"a;b\"\n\"say \"\"hi\"\"\";\"line1\nline2\"\n", EmptyLineBehavior.Ignore, ';');

            Assert.Equal(2, rows.Count);
            Assert.Equal(new[] { "name", "a;b" }, rows[0]);
            Assert.Equal(new[] { "say \"hi\"", "line1\nline2" }, rows[1]);
        }

        [Theory]
        [InlineData(EmptyLineBehavior.NoColumns, "a||b")]
        [InlineData(EmptyLineBehavior.EmptyColumn, "a|[]|b")]
        [InlineData(EmptyLineBehavior.Ignore, "a|b")]
        [InlineData(EmptyLineBehavior.EndOfFile, "a")]
        public void ReaderHonoursTheEmptyLineBehavior(EmptyLineBehavior behavior, string expected)
        {
            // With "a\n\nb\n", NoColumns turns the blank line into a row with no fields,
            // EmptyColumn into a row with one empty field, Ignore drops it and EndOfFile stops
            // reading after "a".
            var rows = Read("a\n\nb\n", behavior);

            // Empty fields are shown as "[]" so that a row with one empty field ("[]") differs
            // from a row with none (nothing between the pipes).
            Assert.Equal(expected, string.Join("|", rows.Select(r => string.Join(",", r.Select(c => c == "" ? "[]" : c)))));
        }

        [Fact]
        public void SavedMappingsComeBackUnchanged()
        {
            RegistryUtility.SetEmailToPasswordMappingsPath(Temp);
            // The passwords carry a comma, a quote, a semicolon and leading and trailing spaces,
            // so the round trip only passes if the writer quotes them and the reader restores them
            // exactly.
            var mappings = new List<EmailToPasswordMapping>
            {
                new EmailToPasswordMapping { Email = "bob@example.com", Password = "p,w\"1" },
                new EmailToPasswordMapping { Email = "@example.org", Password = " lead;ing " },
            };

            EmailToPasswordMappingsHelper.Instance.SaveEmailToPasswordMappingsToCsvFile(mappings);
            var loaded = EmailToPasswordMappingsHelper.Instance.LoadEmailToPasswordMappingsFromCsvFile();

            Assert.StartsWith("sep=,", System.IO.File.ReadAllText(Path.Combine(Temp, "EmailToPasswordMappingsCsvFile.csv")));
            Assert.Equal(mappings.Select(m => m.Email + "=" + m.Password), loaded.Select(m => m.Email + "=" + m.Password));
        }

        [Fact]
        public void MappingsWrittenWithSemicolonsLoadThroughTheFallback()
        {
            RegistryUtility.SetEmailToPasswordMappingsPath(Temp);
            // The file uses semicolons and its password contains a comma; loading "secret,1" whole
            // shows that the file was read with a semicolon delimiter.
            File("EmailToPasswordMappingsCsvFile.csv", System.Text.Encoding.UTF8.GetBytes("Email;Password\nbob@example.com;secret,1\n"));

            var loaded = EmailToPasswordMappingsHelper.Instance.LoadEmailToPasswordMappingsFromCsvFile();

            Assert.Equal("bob@example.com=secret,1", loaded.Select(m => m.Email + "=" + m.Password).Single());
        }

        [Fact]
        public void AFileWithOtherColumnsIsReportedAndLoadsNothing()
        {
            RegistryUtility.SetEmailToPasswordMappingsPath(Temp);
            File("EmailToPasswordMappingsCsvFile.csv", System.Text.Encoding.UTF8.GetBytes("Email,Password,Note\nbob@example.com,pw,x\n"));

            // A third column makes the load give an empty list and record a dialog text saying the
            // file could not be read.
            Assert.Empty(EmailToPasswordMappingsHelper.Instance.LoadEmailToPasswordMappingsFromCsvFile());
            Assert.Contains("could not be read", Dialogs.All);
        }
    }
}
