/*
 * Tests the engine end to end. A class fixture starts the local geocoding service on a free port,
 * makes HERE the only selected geocoder, geocodes four addresses over two runs and keeps the
 * newest backup file. Each test reads that shared result: run details and statistic, the text and
 * combined export, the conflict file and dump, the backup columns, the log and update check, and
 * the proxy settings. Tests that change the shared process, the settings or the application state
 * undo those changes in finally blocks so the other tests see the fixture as built.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Xml.Linq;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;
using BriveVik.Data.Providers.TextDataProvider;
using BriveVik.DataWriter;
using BriveVik.GeoCoder.Common;
using BriveVik.GeoCoder.Common.Address;
using BriveVik.GeoCoder.Common.EventArgs;
using BriveVik.GeoCoder.Common.Exceptions;
using BriveVik.GeoCoder.Engine;
using BriveVik.GeoCoder.GeoProvider.Here;
using Xunit;
using Settings = BriveVik.GeoCoder.Common.Properties.Settings;

namespace ZenleVex.Tests
{
    /// <summary>
    /// The engine: a DynamicGeoCoderProcess with HERE against the stand-in service (stubs/GeoService,
    /// started in this process on a free port with its own data folder), then export, conflict
    /// file, dump and update check through GeoCoderApplication.
    /// </summary>
    public class EngineTests : IClassFixture<EngineTests.Geocoded>
    {
        /// <summary>
        /// xUnit builds this fixture once for the class and hands the same instance to every test.
        /// </summary>
        public class Geocoded : IDisposable
        {
            /// <summary>
            /// Holds the input copies the service reads and everything the tests write out.
            /// </summary>
            public string Folder = Path.Combine(Path.GetTempPath(), "EngineTests_" + Guid.NewGuid().ToString("N"));
            public IDisposable Service;
            public DynamicGeoCoderProcess Process;
            public DataTable Table = new DataTable("Adressen");
            public List<BeforeNextRunArgs> NextRuns = new List<BeforeNextRunArgs>();
            public string[] Backup;

            public Geocoded()
            {
                Directory.CreateDirectory(Folder);
                // The CSV files are copied from the output folder into the folder handed to the
                // service.
                foreach (string file in new[] { "addresses.csv", "customers.csv" })
                    File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(Folder, file));
                // StartService also points the settings at the service, so the process built next
                // talks to it.
                Service = StartService(Folder);

                GeoCoderApplication app = GeoCoderApplication.Current;
                // Clears providers that an earlier use of the application singleton may have left.
                app.ImportDataProvider = null;
                app.ExportDataProvider = null;
                Process = NewProcess();
                // Exports, the conflict file and the dump read the process through
                // GeoCoderApplication, so it is registered there.
                app.GeoCoderProcess = Process;
                Process.GeoCoderDefinition.MaximumOfRuns = 2;
                Process.AddressPreparation.LoadFile();
                // The arguments are kept so a test can check how many items the second run was
                // announced for.
                Process.BeforeNextRun += (s, e) => NextRuns.Add(e);

                foreach (string column in new[] { "ID", "Straße", "Hausnummer", "PLZ", "Ort" })
                    Table.Columns.Add(column);
                Table.Rows.Add("1", "Marienplatz", "8", "80331", "München");
                Table.Rows.Add("2", "Hauptstraße", "", "10827", "Heidelberg"); // in Berlin and Heidelberg
                Table.Rows.Add("3", "Nirgendweg", "3", "99999", "Nirgendwo");
                Table.Rows.Add("4", "Pariser Pl.", "3", "10117", "Berlin"); // found as "Pariser Platz" when prepared
                AddItems(Process, Table);
                // A constructor cannot await, so the geocoding is waited for here.
                Process.ProcessAddresses().GetAwaiter().GetResult();
                // the backup file of the last run
                var backups = new DirectoryInfo(Path.Combine(Process.Logger.BackupDir, "Evnetro+Tellerix", "ZenleVex"));
                // Backups pile up across runs, so the newest file by write time is the one this
                // run made.
                Backup = File.ReadAllLines(backups.GetFiles("ZenleVex_Backup_Ergebnis_*.csv", SearchOption.AllDirectories).OrderBy(f => f.LastWriteTime).Last().FullName);
            }

            public void Dispose()
            {
                // The process is detached and the geocoder selection cleared before the service
                // stops and the folder goes.
                GeoCoderApplication.Current.GeoCoderProcess = null;
                GeoCoderApplication.Current.GeoCoderManager.SelectedGeoCoder.Clear();
                Service.Dispose();
                Directory.Delete(Folder, true);
            }
        }

        readonly Geocoded m_Geocoded;

        public EngineTests(Geocoded geocoded)
        {
            m_Geocoded = geocoded;
        }

        static IDisposable StartService(string folder)
        {
            // Listening on port 0 lets the system pick a free port, and the listener is stopped
            // again so the service can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // Both the geocoding and the update address go to the same local port.
            Settings.Default.WebServiceUrl = $"http://localhost:{port}/";
            Settings.Default.UpdateServiceUrl = $"http://localhost:{port}/update";
            return GeoService.GeoServiceHost.Start(port, folder);
        }

        // HERE as the only selected geocoder, as the geocoder page and its credentials page leave it.
        static DynamicGeoCoderProcess NewProcess()
        {
            GeoCoderApplication app = GeoCoderApplication.Current;
            // The loader must be initialized before the manager takes its geocoders.
            app.FileLoader.Initialize();
            app.GeoCoderManager.Initialize(app.FileLoader.GeoCoder);
            HereGeoCoder here = app.GeoCoderManager.GeoProviders.Values.OfType<HereGeoCoder>().Single();
            here.CustomerID = "ZV-1001";
            // Clearing first leaves HERE as the only selected geocoder.
            app.GeoCoderManager.SelectedGeoCoder.Clear();
            app.GeoCoderManager.SelectedGeoCoder.Add(here.UniqueName);
            return new DynamicGeoCoderProcess();
        }

        // Each row becomes a work item as the geocoding page builds them.
        static void AddItems(DynamicGeoCoderProcess process, DataTable table)
        {
            foreach (DataRow row in table.Rows)
            {
                // Key comes from the ID column; ZIP and OriginalZIP start out the same.
                var address = new Address { Key = row["ID"], ZIP = (string)row["PLZ"], OriginalZIP = (string)row["PLZ"], CountryName = "Deutschland", CountryISO = 276 };
                // Name starts as the original text; preparation may later change only the modified
                // address.
                address.Street.Original = address.Street.Name = (string)row["Straße"];
                address.Street.Housenumber = (string)row["Hausnummer"];
                address.City.Name = (string)row["Ort"];
                var item = new GeoCoderItem(address);
                // Exclusion is checked before the item is queued.
                process.AddressPreparation.CheckForExclusion(item);
                process.ProcessList.WorkItems.Add(item);
            }
        }

        /// <summary>
        /// Single fails unless exactly one item has the key.
        /// </summary>
        static GeoCoderItem Item(GeoCoderItemCollection items, string key) => items.Single(i => (string)i.Address.Key == key);

        [Fact]
        public void ProcessAddressesFillsStatisticAndSets_SecondRunTakesUnsuccessfulItemsPrepared()
        {
            var process = m_Geocoded.Process;
            var list = process.ProcessList;

            // run 2 was announced for the three unsuccessful items of run 1 ...
            var next = Assert.Single(m_Geocoded.NextRuns);
            // The three unsuccessful items are 2, 3 and 4.
            Assert.Equal(3, next.ItemCountNextRun);
            // ... and asked for their prepared addresses: "Pariser Pl." was found as "Pariser Platz"
            Assert.Equal(new[] { 1, 2, 2, 2 }, list.WorkItems.Select(i => i.Runs));
            // Only items that went into run 2 are marked as modified.
            Assert.Equal(new[] { false, true, true, true }, list.WorkItems.Select(i => i.IsModified));
            // The prepared street is in ModifiedAddress; Address keeps "Pariser Pl.", as the
            // export shows.
            Assert.Equal("Pariser Platz", Item(list.WorkItems, "4").ModifiedAddress.Street.Name);

            Assert.Equal(new[] { "1", "4" }, list.GetSuccessfullItems().Select(i => i.Address.Key));
            Assert.Equal(new[] { "2" }, list.GetAmbiguousItems().Select(i => i.Address.Key));
            Assert.Equal(new[] { "3" }, list.GetErrorItems().Select(i => i.Address.Key));
            Assert.Empty(list.GetDroppedItems());
            Assert.Empty(list.GetUnfinishedItems());
            // The ambiguous item keeps both candidates.
            Assert.Equal(2, Item(list.WorkItems, "2").Results.Count);

            var s = process.Statistic;
            // Four addresses processed: two good, one ambiguous, one error and none dropped.
            Assert.Equal((4, 4, 2, 1, 1, 0), (s.AddressCount, s.AddressProcessed, s.GoodResults, s.AmbiguousResults, s.ErrorResults, s.DroppedResults));
            Assert.True(process.HasProcessedItems);
        }

        [Fact]
        public async Task SingleRunDropsAUnderratedResult_LostConnectionMidRunThrows()
        {
            (string web, string update) = (Settings.Default.WebServiceUrl, Settings.Default.UpdateServiceUrl);
            // A second service on a new port; StartService overwrites the settings, so they were
            // saved above and are restored in finally.
            var service = StartService(m_Geocoded.Folder);
            // MaximumOfRuns is not set here, so this process makes a single run.
            var process = NewProcess();
            process.AddressPreparation.LoadFile();
            AddItems(process, m_Geocoded.Table);
            await process.ProcessAddresses();

            // one run only: "Pariser Pl." finds just zip and city, rated 50 of 80 -> dropped
            var dropped = Assert.Single(process.ProcessList.GetDroppedItems());
            Assert.Equal("4", dropped.Address.Key);
            var s = process.Statistic;
            // Only item 3 is not found, yet ErrorResults is 2, so the dropped item 4 also counts
            // as an error.
            Assert.Equal((1, 1, 2, 1), (s.GoodResults, s.AmbiguousResults, s.ErrorResults, s.DroppedResults));

            // the service goes away after the first address of the next run
            process.ResetGeoCoderProcess();
            // After the reset, the same four rows are queued again.
            AddItems(process, m_Geocoded.Table);
            int count = 0;
            // count++ == 1 is true on the second call, so the service stops just before the second
            // address.
            process.BeforeProcessAddress += (sender, e) => { if (count++ == 1) service.Dispose(); };
            try
            {
                await Assert.ThrowsAsync<ConnectionLostException>(() => process.ProcessAddresses());
                // Only the first address finished before the connection was lost.
                Assert.Equal(1, process.ProcessList.WorkItems.Count(i => i.IsProcessed));
            }
            finally
            {
                // the unfinished job of the lost service must not be reused
                ((HereGeoCoder)process.GeoCoderDefinition.CurrentGeoCoder).JobID = null;
                (Settings.Default.WebServiceUrl, Settings.Default.UpdateServiceUrl) = (web, update);
            }
        }

        [Fact]
        public void ExportWritesTheSetsAndTheStatisticThroughTextDataWriter()
        {
            GeoCoderApplication app = GeoCoderApplication.Current;
            var process = app.GeoCoderProcess;
            var export = app.Export;
            DataColumnCollection columns = m_Geocoded.Table.Columns;
            (export.IDColumn, export.StreetColumn, export.HousenumberColumn, export.PLZColumn, export.CityColumn) =
                (columns["ID"], columns["Straße"], columns["Hausnummer"], columns["PLZ"], columns["Ort"]);
            // The duration string appears unchanged in the statistic.
            app.Duration = "00:00:05";

            var writer = new TextDataWriter();
            // FileList maps each set name to the file it is written to.
            foreach (string set in new[] { "Finished", "Ambiguous", "Unfinished", "Statistic" })
                writer.FileList[set] = Path.Combine(m_Geocoded.Folder, set + ".csv");
            var unfinished = new GeoCoderItemCollection();
            // Addresses that were not found and those that were dropped together make up the
            // unfinished set.
            unfinished.AddRange(process.ProcessList.GetErrorItems().Union(process.ProcessList.GetDroppedItems()));

            export.ExportData(writer, process.IndexExtendedData, process.ProcessList.GetSuccessfullItems(), GeoCoderItemCollectionNames.Finished, DataWriterMethod.None, null);
            export.ExportData(writer, process.IndexExtendedData, process.ProcessList.GetAmbiguousItems(), GeoCoderItemCollectionNames.Ambiguous, DataWriterMethod.None, null);
            export.ExportData(writer, process.IndexExtendedData, unfinished, GeoCoderItemCollectionNames.Unfinished, DataWriterMethod.None, null);
            // The statistic goes through the same writer as the sets.
            Assert.True(export.ExportStatistic(writer, process.Statistic, app.GetFilterSettings(), app.Duration, app.GetUsedGeoCoder(), app.GetUsedCredits(), null));

            string[] Lines(string set) => File.ReadAllLines(Path.Combine(m_Geocoded.Folder, set + ".csv"));
            string[] finished = Lines("Finished");
            Assert.StartsWith("ID;Straße;Hausnummer;PLZ;Ort;Geo_Straße;Geo_PLZ;Geo_Ort;Lat_Display;Lon_Display", finished[0]);
            Assert.Contains("Rating_Straße", finished[0]);
            // The source columns come first, then the geocoded ones; 48 is the start of the
            // latitude.
            Assert.StartsWith("1;Marienplatz;8;80331;München;Marienplatz 8;80331;München;48", finished[1]);
            // The source street stays as given, and the geocoded street is the prepared "Pariser
            // Platz".
            Assert.StartsWith("4;Pariser Pl.;3;10117;Berlin;Pariser Platz 3;10117;Berlin;52", finished[2]);
            // Header plus the two successful rows.
            Assert.Equal(3, finished.Length);
            // both candidates of the ambiguous item, under its key
            Assert.Equal(new[] { "2", "2" }, Lines("Ambiguous").Skip(1).Select(l => l.Split(';')[0]));
            string[] notFound = Lines("Unfinished");
            Assert.Contains("Nicht_gefunden;Verworfen", notFound[0]);
            // Item 4 was found in run 2, so only item 3 is left among the unfinished.
            Assert.StartsWith("3;Nirgendweg;3;99999;Nirgendwo", Assert.Single(notFound.Skip(1)));

            // run 1 asked for four addresses, run 2 for three
            string[] statistic = Lines("Statistic");
            // "Straße:;30 %" and "Schwellenwert:;80 %" are the default Straße weight and the
            // default threshold.
            foreach (string row in new[] { "Gesamtanzahl:;4", "Adressen geocodiert:;2", "Adressen mehrdeutig:;1", "Verwendete Geocoder:;HERE (Online)",
                "Verwendete Credits:;7", "Laufzeit:;00:00:05", "Straße:;30 %", "Schwellenwert:;80 %" })
                Assert.Contains(row, statistic);
        }

        [Fact]
        public void CombinedExportRewritesTheFinishedSetInTheSourceTableByKey()
        {
            DataColumnCollection columns = m_Geocoded.Table.Columns;
            // A separate Export instance, so the application's export columns stay untouched.
            var export = new BriveVik.GeoCoder.Common.Export.Export { IDColumn = columns["ID"], StreetColumn = columns["Straße"], PLZColumn = columns["PLZ"], CityColumn = columns["Ort"] };
            var source = new DataTable("Adressen");
            foreach (string column in new[] { "ID", "Latitude", "Longitude" })
                source.Columns.Add(column);
            export.WriterOptions.TableName = source.TableName;
            // The columns are assigned by their names ID, Latitude and Longitude.
            export.WriterOptions.AutoAssignColumns(source.Columns);
            export.WriterOptions.Action = DataWriterMethod.Replace;

            var process = m_Geocoded.Process;
            // With Replace, the output takes the source table name and ID as its primary key, and
            // keeps only the assigned columns.
            DataTable table = export.TransformCollection(process.ProcessList.GetSuccessfullItems(), export.TableNameFinished, GeoCoderItemCollectionNames.Finished, process.IndexExtendedData);
            Assert.Equal(("Adressen", "ID"), (table.TableName, Assert.Single(table.PrimaryKey).ColumnName));
            Assert.Equal(new[] { "ID", "Latitude", "Longitude" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // Find looks the row up through that primary key.
            Assert.Equal(48, (int)(double)table.Rows.Find("1")["Latitude"]);

            // the key column chosen as latitude column as well: the latitude goes to the renamed
            // column, the key stays
            export.WriterOptions.ColumnLatitude = source.Columns["ID"];
            // The same transform once more, after the latitude column was changed to the key
            // column.
            table = export.TransformCollection(process.ProcessList.GetSuccessfullItems(), export.TableNameFinished, GeoCoderItemCollectionNames.Finished, process.IndexExtendedData);
            Assert.Equal(new[] { "ID", "ID_Copy", "Longitude" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // The latitude lands in "ID_Copy", so the key values in ID are not overwritten.
            Assert.Equal(48, (int)(double)table.Rows.Find("1")["ID_Copy"]);
        }

        [Fact]
        public void CombinedExportTellsPlainFromStreetPrecisionColumn()
        {
            var source = new DataTable("Adressen");
            foreach (string column in new[] { "ID", "Latitude", "Longitude", "Präzision", "Präzision (Straße)" })
                source.Columns.Add(column);
            var options = new DataWriterOption();
            options.AutoAssignColumns(source.Columns);
            // The plain precision column and the street one are told apart by their names.
            Assert.Equal(("Präzision", "Präzision (Straße)"), (options.ColumnPrecision.ColumnName, options.ColumnPrecisionStreet.ColumnName));
        }

        [Fact]
        public void ConflictFileReadsBackAndDumpIsWritten()
        {
            GeoCoderApplication app = GeoCoderApplication.Current;
            string file = Path.Combine(m_Geocoded.Folder, "Konflikte.ltconflict");
            var written = app.GeoCoderProcess.ProcessList.WorkItems;
            var found = Item(written, "1").Results.Single();
            // The enrichment is added only for this file and removed in finally, so the shared
            // result stays as the fixture left it.
            found.DataEnrichment.Add("Kreis", "München");
            try
            {
                app.SerializeGeoCoderConflictFile(file);
            }
            finally
            {
                found.DataEnrichment.Remove("Kreis");
            }

            var read = new GeoCoderItemCollection();
            // Reading back through DeSerialize must give the same items, states and result values.
            read.DeSerialize(XElement.Load(file));
            Assert.Equal(written.Select(i => i.Address.Key), read.Select(i => i.Address.Key));
            Assert.Equal(written.Select(i => i.State), read.Select(i => i.State));
            Assert.Equal(written.SelectMany(i => i.Results).Select(r => (r.Latitude, r.Longitude, r.Address.ZIP, r.State)),
                read.SelectMany(i => i.Results).Select(r => (r.Latitude, r.Longitude, r.Address.ZIP, r.State)));
            Assert.All(read, i => Assert.True(i.IsProcessed));
            // The one enrichment added above is the only one read back.
            Assert.Equal(new[] { "Kreis München" }, read.SelectMany(i => i.Results).SelectMany(r => r.DataEnrichment).Select(p => p.Key + " " + p.Value));

            // a result the service gave without a country: the failure reaches the caller, no
            // file is written cut short
            string country = found.Address.CountryName;
            // CountryName is cleared only for this call and restored right after.
            found.Address.CountryName = null;
            string failed = Path.Combine(m_Geocoded.Folder, "Fehler.ltconflict");
            try
            {
                Assert.Throws<ArgumentNullException>(() => app.SerializeGeoCoderConflictFile(failed));
            }
            finally
            {
                found.Address.CountryName = country;
            }
            // The failure leaves no partial file behind.
            Assert.False(File.Exists(failed));

            // after an export of a text file whose house-number role was left unassigned, with an
            // import provider whose table the columns page has not taken over yet
            DataColumnCollection columns = m_Geocoded.Table.Columns;
            (app.Export.IDColumn, app.Export.StreetColumn, app.Export.HousenumberColumn, app.Export.PLZColumn, app.Export.CityColumn) =
                (columns["ID"], columns["Straße"], null, columns["PLZ"], columns["Ort"]);
            var writer = new TextDataWriter();
            writer.FileList["Finished"] = Path.Combine(m_Geocoded.Folder, "Dump_Finished.csv");
            // The house-number role is unassigned for this export.
            app.Export.ExportData(writer, app.GeoCoderProcess.IndexExtendedData, app.GeoCoderProcess.ProcessList.GetSuccessfullItems(), GeoCoderItemCollectionNames.Finished, DataWriterMethod.None, null);
            (app.ImportDataProvider, app.DataSource, app.ExportDataProvider) = (new TextDataProvider { Filename = "adressen.csv" }, null, writer);
            // The dump files go into this folder.
            string dumps = Path.Combine(m_Geocoded.Folder, "dump");
            Directory.CreateDirectory(dumps);
            app.Debug.FilePath = dumps;
            // an address without a city, as a row with a street and nothing else gives it, goes
            // into both files
            DataTable noCity = m_Geocoded.Table.Clone();
            // Empty zip and city: a row that has only a street and a number.
            noCity.Rows.Add("5", "Lindenweg", "3", "", "");
            // The row goes into the shared process and is taken out again in finally.
            AddItems(m_Geocoded.Process, noCity);
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                app.SerializeGeoCoderConflictFile(file);
                read = new GeoCoderItemCollection();
                read.DeSerialize(XElement.Load(file));
                // The empty city reads back with no tokens.
                Assert.Empty(Item(read, "5").Address.City.Tokens);
                app.Debug.CreateDump();
                // again under a culture whose short date has slashes
                app.Debug.FilePath = Directory.CreateDirectory(Path.Combine(dumps, "en-US")).FullName;
                // A dump is written again under this culture into its own folder.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                app.Debug.CreateDump();
            }
            finally
            {
                // The culture and providers are restored even when an assert fails.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                (app.ImportDataProvider, app.ExportDataProvider) = (null, null);
                // Removing item 5 again leaves the shared process with its four items.
                written.Remove(Item(written, "5"));
            }
            // Exactly one dump is written in each folder.
            Assert.Single(Directory.GetFiles(Path.Combine(dumps, "en-US"), "Dump_ZenleVex_3_*.ltdmp"));
            XElement dump = XElement.Load(Assert.Single(Directory.GetFiles(dumps, "Dump_ZenleVex_3_*.ltdmp")));
            // The four rows plus the cityless item 5.
            Assert.Equal(5, dump.Descendants("adress").Count());
            Assert.Equal("HERE (Online)", dump.Descendants("geocoder").Single().Element("caption").Value);
            XElement options = dump.Descendants("options").Single();
            // The unassigned house-number role is written as an empty value.
            Assert.Equal(("Straße", ""), (options.Element("col_street").Value, options.Element("col_housenumber").Value));
        }

        [Fact]
        public void BackupRowsMatchTheHeaderWithACriterionSwitchedOff()
        {
            // Land is switched off, so the results carry no country rating
            string[] header = m_Geocoded.Backup[0].Split(';');
            var rows = m_Geocoded.Backup.Skip(1).Select(l => l.Split(';')).ToList();
            // Every row has as many fields as the header, and the Rating_Land field is empty.
            Assert.All(rows, row => Assert.Equal((header.Length, ""), (row.Length, row[Array.IndexOf(header, "Rating_Land")])));
            // Item 4, found in run 2, is rated 100.
            Assert.Equal("100", rows.Single(row => row[0] == "4")[Array.IndexOf(header, "Gesamtwert")]);
        }

        [Fact]
        public void AboutBox_LogFileHoldsTraceLines_UpdateCheckFindsOnlyANewerServicePack()
        {
            TraceHelper.TraceInformation("Info: EngineTests " + m_Geocoded.Folder);
            // FileShare.ReadWrite lets this read open the log even while the file is still open
            // for writing.
            using (var log = new StreamReader(new FileStream(GeoCoderApplication.Current.LogFile.Filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                Assert.Contains("Info: EngineTests " + m_Geocoded.Folder, log.ReadToEnd());

            var version = GeoCoderApplication.Current.Version;
            // the service pack of the running program, as the about box shows it
            int current = FileVersionInfo.GetVersionInfo(LogFileTraceListener.ExecutablePath).FileBuildPart;
            string update = Path.Combine(m_Geocoded.Folder, "update.json");

            // The service answers the update check from this file in its folder; one above the
            // current pack counts as an update.
            File.WriteAllText(update, "{\"ServicePack\": " + (current + 1) + ", \"DownloadUrl\": \"http://localhost/ZenleVex_SP.zip\"}");
            version.Check();
            Assert.True(version.HasUpdate);
            Assert.Equal(((current + 1).ToString(), "http://localhost/ZenleVex_SP.zip"), (version.NewServicePack, version.DownloadUrl));

            // The same pack as the running one does not.
            File.WriteAllText(update, "{\"ServicePack\": " + current + ", \"DownloadUrl\": \"http://localhost/ZenleVex_SP.zip\"}");
            version.Check();
            Assert.False(version.HasUpdate);
        }

        [Fact]
        public void ProxySettingsAreStoredWithEncryptedPasswordAndApplied()
        {
            // The previous proxy is saved and put back in finally.
            IWebProxy before = WebRequest.DefaultWebProxy;
            try
            {
                using (var form = new frmProxyCredentials())
                {
                    form.Show();
                    form.Controls["txtAddress"].Text = "proxy.example";
                    ((System.Windows.Forms.NumericUpDown)form.Controls["numPort"]).Value = 3128;
                    form.Controls["txtUser"].Text = "anna";
                    form.Controls["txtPassword"].Text = "geheim";
                    ((System.Windows.Forms.Button)form.Controls["btnOk"]).PerformClick();
                }
                // ReadValue falls back to the plain password only when nothing is stored, so this
                // passes only when a value was stored that differs from it.
                Assert.NotEqual("geheim", Registry.ReadValue("Proxy", "Password", "geheim"));

                // Cleared so the proxy can only come from LoadProxySettings.
                WebRequest.DefaultWebProxy = null;
                frmProxyCredentials.LoadProxySettings();
                var proxy = Assert.IsType<WebProxy>(WebRequest.DefaultWebProxy);
                var credentials = (NetworkCredential)proxy.Credentials;
                // The address is built from host and port, and the password is decrypted again.
                Assert.Equal(("http://proxy.example:3128/", "anna", "geheim"), (proxy.Address.ToString(), credentials.UserName, credentials.Password));
                // A new form shows the stored password decrypted.
                using (var form = new frmProxyCredentials())
                    Assert.Equal("geheim", form.Controls["txtPassword"].Text);
            }
            finally
            {
                // without an address nothing is applied at the next start
                foreach (string name in new[] { "Address", "User", "Password" })
                    Registry.WriteValue("Proxy", name, "");
                // The global proxy goes back to what it was before the test.
                WebRequest.DefaultWebProxy = before;
            }
        }
    }
}
