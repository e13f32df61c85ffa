/*
 * Tests the import providers and export writers found through DataProviders, each used as the
 * wizard would use it. Text files are read with quoting, separators, encodings and broken rows. An
 * SQLite file is read through ODBC, and clipboard text is read and written on an STA thread. The
 * text writer's output is read back through the text import provider, and the Access and Excel
 * export pages are run through a WizardDialog. Each test works in its own temporary folder,
 * created in the constructor and removed in Dispose.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Providers.ClipboardDataProvider;
using BriveVik.Data.Providers.ODBCDataProvider;
using BriveVik.Data.Providers.TextDataProvider;
using BriveVik.DataWriter;
using BriveVik.DataWriter.Exceptions;
using Xunit;

namespace ZenleVex.Tests
{
    /// <summary>
    /// Import providers and export writers as DataProviders hands them to the wizard.
    /// </summary>
    public class DataTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for every test, so each test gets its own folder.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "DataTests_" + Guid.NewGuid().ToString("N"));

        public DataTests()
        {
            Directory.CreateDirectory(m_Dir);
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        private static T Import<T>()
        {
            // Single fails the test unless exactly one provider of that type is registered.
            return DataProviders.Import.OfType<T>().Single();
        }

        private static string[] Columns(DataTable table)
        {
            return table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();
        }

        [Fact]
        public void TextFile_ImportsHeaderQuotedFieldsAndUmlauts_MissingFileOrLongRowFails()
        {
            string file = Path.Combine(m_Dir, "adressen.csv");
            // Covers a separator inside quotes, doubled quotes, a bare line feed inside a quoted
            // field and an empty last line.
            File.WriteAllText(file, "ID;Straße;Ort\r\n1;\"Hauptstr. 5; Hinterhaus\";München\r\n2;\"Am \"\"Tor\"\"\nWeg\";Köln\r\n\r\n");
            var provider = Import<TextDataProvider>();
            provider.Filename = file;

            Assert.True(provider.CanRetrieveData);
            Assert.Contains(provider.PropertyPages, p => p.Name.Contains("Page1"));
            Assert.Contains(provider.PropertyPages, p => p.Name.Contains("Page2"));
            // The file is parsed when Table is read, not when Filename is set.
            DataTable table = provider.Table;
            Assert.Equal("adressen.csv", table.TableName);
            Assert.Equal(new[] { "ID", "Straße", "Ort" }, Columns(table));
            // The empty line at the end does not become a row.
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal(new object[] { "1", "Hauptstr. 5; Hinterhaus", "München" }, table.Rows[0].ItemArray);
            // Doubled quotes come back as one, and the line feed stays inside the field.
            Assert.Equal(new object[] { "2", "Am \"Tor\"\nWeg", "Köln" }, table.Rows[1].ItemArray);

            // Separator and encoding as chosen on the page.
            File.WriteAllText(file, "ID,Ort\r\n3,Lübeck\r\n", Encoding.GetEncoding(1252));
            provider.Separator = ',';
            // The file is written in code page 1252, so the provider must be given the same
            // encoding to read "Lübeck" correctly.
            provider.Encoding = Encoding.GetEncoding(1252);
            provider.Filename = file;
            Assert.Equal("Lübeck", provider.Table.Rows[0]["Ort"]);

            // A row with three fields under a two-column header.
            File.WriteAllText(file, "ID,Ort\r\n4,Ulm,zu viel\r\n");
            provider.Filename = file;
            Assert.Throws<InvalidDataException>(() => provider.Table);

            provider.Filename = Path.Combine(m_Dir, "fehlt.csv");
            var ex = Assert.Throws<FileNotFoundException>(() => provider.Table);
            // The exception message names the missing file.
            Assert.Contains("fehlt.csv", ex.Message);
        }

        [Fact]
        public void Odbc_ListsTablesOfSQLiteFileAndImportsOne()
        {
            // Needs an ODBC driver registered as SQLite3; opening the connection creates the
            // database file in the test folder.
            string connectionString = "Driver=SQLite3;Database=" + Path.Combine(m_Dir, "adressen.db");
            using (var conn = new OdbcConnection(connectionString))
            {
                conn.Open();
                new OdbcCommand("CREATE TABLE Kunden (ID INTEGER, Ort TEXT)", conn).ExecuteNonQuery();
                new OdbcCommand("CREATE TABLE \"Alte Kunden\" (ID INTEGER)", conn).ExecuteNonQuery();
                var insert = new OdbcCommand("INSERT INTO Kunden VALUES (1, ?)", conn);
                // ODBC parameters are bound by position to the "?" marker, so the name given here
                // plays no part.
                insert.Parameters.Add("@ort", OdbcType.NVarChar).Value = "Düsseldorf";
                insert.ExecuteNonQuery();
            }
            var provider = Import<ODBCDataProvider>();
            provider.ConnectionString = connectionString;

            // Names are sorted because GetTableNames does not promise an order; the one with a
            // space must appear unquoted.
            Assert.Equal(new[] { "Alte Kunden", "Kunden" }, provider.GetTableNames().OrderBy(n => n));
            provider.TableName = "Alte Kunden";
            // An empty table still loads, just with no rows.
            Assert.Empty(provider.Table.Rows);
            provider.TableName = "Kunden";
            Assert.Equal(new[] { "ID", "Ort" }, Columns(provider.Table));
            Assert.Equal("Düsseldorf", provider.Table.Rows[0]["Ort"]);
        }

        [Fact]
        public void Clipboard_ImportsTabSeparatedText()
        {
            DataTable table = null;
            var thread = new Thread(() =>
            {
                Clipboard.SetText("ID\tOrt\r\n7\tGörlitz\r\n8\t\r\n");
                table = Import<ClipboardDataProvider>().Table;
            });
            // The Windows Forms clipboard works only on an STA thread, hence the separate thread
            // joined before the asserts.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();

            Assert.Equal(new[] { "ID", "Ort" }, Columns(table));
            Assert.Equal(new object[] { "7", "Görlitz" }, table.Rows[0].ItemArray);
            // An empty last field is kept as "" rather than dropped.
            Assert.Equal(new object[] { "8", "" }, table.Rows[1].ItemArray);
        }

        [Fact]
        public void ClipboardWriter_CopiesTable_TableWithoutColumnsLeavesClipboard()
        {
            var table = new DataTable("Finished");
            table.Columns.Add("ID");
            table.Columns.Add("Ort");
            table.Rows.Add("7", "Görlitz");
            // Exceptions on the worker thread are stored and checked after Join, because a failing
            // assert there would otherwise never reach the test runner.
            Exception error = null;
            string text = null;
            var thread = new Thread(() =>
            {
                try
                {
                    var writer = DataProviders.Export.OfType<ClipboardDataWriter>().Single();
                    Assert.True(writer.Write(table));
                    // An empty table is reported as written, yet it leaves the earlier clipboard
                    // text in place, as the expected text below shows.
                    Assert.True(writer.Write(new DataTable("Leer")));
                    text = Clipboard.GetText();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();

            Assert.Null(error);
            // Every cell, the last included, is followed by a tab; rows are separated by "\n" and
            // there is no line break at the end.
            Assert.Equal("ID\tOrt\t\n7\tGörlitz\t", text);
        }

        [Fact]
        public void TextWriter_WritesTableThatReadsBack_RefusesFileOpenElsewhere()
        {
            var table = new DataTable("Finished");
            table.Columns.Add("ID");
            table.Columns.Add("Straße");
            table.Columns.Add("Ort");
            table.Rows.Add("1", "Weg; 1", "Köln");
            // Fields with the separator, quotes and a CRLF must survive the trip through the
            // writer and the import provider.
            table.Rows.Add("2", "Am \"Tor\"", "Zürich\r\nNord");
            string file = Path.Combine(m_Dir, "export.csv");
            var writer = DataProviders.Export.OfType<TextDataWriter>().Single();

            Assert.True(writer.Write(table, file));
            var provider = Import<TextDataProvider>();
            provider.Filename = file;
            Assert.Equal(Columns(table), Columns(provider.Table));
            // Reading back gives the same column names and cell values.
            Assert.Equal(table.Rows.Cast<DataRow>().Select(r => r.ItemArray), provider.Table.Rows.Cast<DataRow>().Select(r => r.ItemArray));

            // While the file is held with FileShare.None, the writer refuses with its own
            // exception rather than a plain IOException.
            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                Assert.Throws<FileAlreadyOpenedException>(() => writer.Write(table, file));
            }
        }

        [Fact]
        public void AccessAndExcelExportPages_FinishStoresFileAndTableAsNext()
        {
            // Runs the same check for the Access and the Excel writer.
            foreach (IDataWriter writer in DataProviders.Export.Where(w => w is AccessDataWriter || w is ExcelDataWriter))
            {
                string file = Path.Combine(m_Dir, writer is AccessDataWriter ? "export.accdb" : "export.xlsx");
                using (var wizard = new WizardDialog())
                {
                    WizardPage page = writer.ExportPropertyPages.Single();
                    wizard.Pages.Add(page);
                    // The page must be shown before its text box is filled and Finish is clicked.
                    wizard.Show();
                    page.Controls["txtFilename"].Text = file;
                    wizard.FinishButton.PerformClick();
                }
                // After Finish, the writer holds the chosen file and the table name "GeoCoder".
                Assert.Equal((file, "GeoCoder"), (((IFileBasedDataWriter)writer).Filename, writer.TableName));
            }
        }

        [Fact]
        public void EveryWriter_HasImportProviderOfSameTitle_ForPage08Preselection()
        {
            // Titles are compared in lower case, so only the spelling has to match.
            var importTitles = DataProviders.Import.Select(p => p.Title.ToLowerInvariant()).ToList();
            Assert.All(DataProviders.Export, w => Assert.Contains(w.Title.ToLowerInvariant(), importTitles));
        }
    }
}
