/*
 * Drives the frmMain wizard through its pages as a user would, on a dedicated STA thread that acts
 * as the program's UI thread, while a GeoService host runs on a free port. Run sets up that
 * thread, the service and a WinForms synchronization context, then rethrows any failure of the
 * test body on the test thread. Answer polls with a timer for open message boxes, answers them
 * through m_Answer and records their titles and texts. Open, OpenAtColumns, NextTo and Geocode
 * step the wizard forward, and Pump keeps the message loop running until a condition holds. Each
 * test instance writes a four-row CSV into its own temporary folder. GeoCoderApplication.Current
 * is shared by all tests, so tests reset or restore what they change in it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Providers.SQLServerDataProvider;
using BriveVik.Data.Providers.TextDataProvider;
using BriveVik.DataWriter;
using BriveVik.GeoCoder.Common;
using BriveVik.GeoCoder.Common.Result;
using BriveVik.GeoCoder.Engine;
using BriveVik.Helper.Tetris;
using ZenleVex.Pages;
using Xunit;
using Registry = BriveVik.Common.Registry.Registry;
using Settings = BriveVik.GeoCoder.Common.Properties.Settings;

namespace ZenleVex.Tests
{
    /// <summary>
    /// The wizard as frmMain builds it, driven page by page like a user (behind the licence page),
    /// importing a text file and geocoding with HERE against the stand-in service.
    /// </summary>
    public class WizardTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name gives each test instance its own folder. Dispose deletes it together
        /// with any exported files.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "WizardTests_" + Guid.NewGuid().ToString("N"));
        private readonly List<string> m_Messages = new List<string>();
        private readonly List<string> m_Texts = new List<string>();
        /// <summary>
        /// Answers any message box by its title. Yes is the default; tests switch it to No to take
        /// the refusing branch.
        /// </summary>
        private Func<string, DialogResult> m_Answer = title => DialogResult.Yes;
        private frmMain m_Wizard;
        private System.Windows.Forms.Timer m_Timer;
        private IDisposable m_Service;
        /// <summary>
        /// Written on the UI thread in Run. It is kept so that StartService can restart the host on
        /// the same port after a test has stopped it.
        /// </summary>
        private int m_Port;

        public WizardTests()
        {
            Directory.CreateDirectory(m_Dir);
            // Four rows: two streets with a house number, one street without a number, and one
            // place that has no match.
            File.WriteAllText(Path.Combine(m_Dir, "adressen.csv"),
                "ID;Straße;PLZ;Ort\r\n1;Platz der Republik 1;11011;Berlin\r\n2;Hauptstraße;10827;Heidelberg\r\n" +
                "3;Nirgendweg 3;99999;Nirgendwo\r\n4;Marienplatz 8;80331;München\r\n");
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        /// <summary>
        /// Runs the test body on an STA thread with a WinForms synchronization context, as the
        /// program's UI thread; the stand-in service runs meanwhile.
        /// </summary>
        private void Run(Action body)
        {
            // An exception escaping a plain thread would not reach xUnit. It is therefore captured
            // here and rethrown after Join.
            Exception error = null;
            var thread = new Thread(() =>
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                // This uses the same free-port probe as the HERE tests, and the URL setting is
                // written before the host starts.
                m_Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                BriveVik.GeoCoder.Common.Properties.Settings.Default.WebServiceUrl = $"http://localhost:{m_Port}/";
                StartService();

                // Mono's WindowsFormsSynchronizationContext posts to the thread that used WinForms
                // first; this thread is the program's UI thread now.
                var invoker = new Control();
                // CreateControl creates the control's handle on this thread, so work posted
                // through it runs here.
                invoker.CreateControl();
                typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, invoker);
                // Awaits inside the wizard resume on this thread, where Pump's DoEvents lets them
                // run.
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                try
                {
                    body();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
                finally
                {
                    // Hidden, not disposed: the geocoder's page is shared by all wizards.
                    if (m_Wizard?.IsDisposed == false)
                        m_Wizard.Hide();
                    // Stopping the timer ends the answering of message boxes. m_Service holds the
                    // most recently started host, including one restarted by the test.
                    m_Timer?.Dispose();
                    m_Service.Dispose();
                }
            });
            // WinForms forms and the clipboard need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
                throw new Exception(error.Message, error);
        }

        private void StartService(string folder = null)
        {
            // Restarts reuse m_Port, so the URL written in Run stays valid. When no folder is
            // given, the output directory supplies the service's data.
            m_Service = GeoService.GeoServiceHost.Start(m_Port, folder ?? AppDomain.CurrentDomain.BaseDirectory);
        }

        /// <summary>
        /// Message boxes are answered by m_Answer, their titles recorded in m_Messages, their texts in m_Texts.
        /// </summary>
        private void Answer()
        {
            m_Timer = new System.Windows.Forms.Timer { Interval = 50 };
            // A WinForms timer ticks on this UI thread even while a modal box runs its own loop.
            // This is what lets the blocking Show calls return.
            m_Timer.Tick += (s, e) =>
            {
                // The list is snapshotted with ToArray because setting DialogResult closes boxes
                // while OpenForms is being read. Boxes that already have a result are skipped, so
                // none is recorded twice.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.DialogResult == DialogResult.None).ToArray())
                {
                    m_Messages.Add(box.Text);
                    // The message text is read via reflection from the box's private msgbox_text
                    // field.
                    m_Texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    // wizards left open by earlier tests agree to close (Application.Exit asks every form)
                    box.DialogResult = box.Owner is frmMain other && other != m_Wizard ? DialogResult.Yes : m_Answer(box.Text);
                }
            };
            m_Timer.Start();
        }

        /// <summary>
        /// Opens the wizard; message boxes are answered (see Answer).
        /// </summary>
        private void Open(bool behindLicensePage = true)
        {
            // The import provider has to point at this test's CSV before frmMain is constructed.
            GeoCoderApplication.Current.ImportDataProvider = new TextDataProvider { Filename = Path.Combine(m_Dir, "adressen.csv") };
            // The answerer starts before the form, so boxes shown during startup are closed as
            // well.
            Answer();
            m_Wizard = new frmMain();
            if (behindLicensePage)
                m_Wizard.Pages.RemoveAll(p => p is Page00_License);
            m_Wizard.Show();
            // Show does not place a page at once, so the loop is pumped until one is parented.
            Pump(() => Current != null);
        }

        private WizardPage Current
        {
            // The page on screen is the one with a parent. The result is null before the first
            // page is placed.
            get { return m_Wizard.Pages.FirstOrDefault(p => p.Parent != null); }
        }

        private void Pump(Func<bool> done)
        {
            var watch = Stopwatch.StartNew();
            while (!done())
            {
                // After 30 seconds the test fails, naming the current page and the message titles
                // seen so far.
                Assert.True(watch.ElapsedMilliseconds < 30000, "Zeitüberschreitung auf " + Current?.Name + "; Meldungen: " + string.Join(", ", m_Messages));
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // First throws if no control has this name and type, which fails the test at once.
            return FindAll(parent).OfType<T>().First(c => c.Name == name);
        }

        private static IEnumerable<Control> FindAll(Control parent)
        {
            // Walks the tree depth-first, yielding each control before its descendants.
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(FindAll(c)));
        }

        /// <summary>
        /// Presses Next until the page of type T shows (Next may complete asynchronously).
        /// </summary>
        private T NextTo<T>() where T : WizardPage
        {
            while (!(Current is T))
            {
                WizardPage page = Current;
                // Each pass presses Next once and waits for the page to change. A Next that is
                // refused therefore ends in Pump's timeout rather than looping forever.
                m_Wizard.GoNext();
                Pump(() => Current != page);
            }
            return (T)Current;
        }

        /// <summary>
        /// Geocoder choice, customer ID, text import: up to the column page.
        /// </summary>
        private Page02_AssignColumns OpenAtColumns()
        {
            Open();
            // The first Next leaves the geocoder choice. The customer ID is then typed on the
            // credentials page, and the text provider is selected on the page after that.
            m_Wizard.GoNext();
            Find<TextBox>(Current, "txtCustomerID").Text = "ZV-1001";
            m_Wizard.GoNext();
            foreach (ListViewItem item in Find<ListView>(Current, "lstProviders").Items)
                item.Selected = item.Text == "Textdatei";
            return NextTo<Page02_AssignColumns>();
        }

        private Page05_Geocoding Geocode()
        {
            var page = NextTo<Page05_Geocoding>();
            // Geocode treats the Next button becoming enabled again as the end of the geocoding
            // run.
            Find<Button>(page, "btnStart").PerformClick();
            Pump(() => m_Wizard.NextButton.Enabled);
            return page;
        }

        /// <summary>
        /// Goes on to the export page and selects the writer of this title there.
        /// </summary>
        private void ChooseExport(string title)
        {
            foreach (ListViewItem item in Find<ListView>(NextTo<Page08_DataExport>(), "lstExportProviders").Items)
                item.Selected = item.Text == title;
        }

        private static GeoCoderItem Item(object key)
        {
            // Keys are compared with Equals, so tests pass the CSV's strings, such as "1". Single
            // throws if a key matches no item or more than one.
            return GeoCoderApplication.Current.GeoCoderProcess.ProcessList.WorkItems.Cast<GeoCoderItem>().Single(i => Equals(i.Address.Key, key));
        }

        [Fact]
        public void License_WrongKeyIsRefused()
        {
            Run(() =>
            {
                Open(behindLicensePage: false);
                var page = Assert.IsType<Page00_License>(Current);
                // With an invalid key, Next must keep the page, show exactly one box and leave the
                // licence check false.
                Find<TextBox>(page, "txtLicenseKey").Text = "ZV-4D757374-31-12345";
                m_Wizard.GoNext();

                Assert.Same(page, Current);
                Assert.Equal(new[] { "Ungültige Lizenz" }, m_Messages);
                Assert.False(GeoCoderApplication.Current.License.IsGeocoderLicensed());
            });
        }

        [Fact]
        public void AssignColumns_PreselectsByName_StoresAssignment_NeedsZipOrCity()
        {
            Run(() =>
            {
                var page = OpenAtColumns();
                var combos = new[] { "cboID", "cboStreet", "cboHouseNumber", "cboZIP", "cboCity", "cboCountry" }.Select(n => Find<ComboBox>(page, n)).ToArray();
                // Columns whose names match the CSV header are preselected. Columns without a
                // match get the empty entry.
                Assert.Equal(new object[] { "ID", "Straße", "", "PLZ", "Ort", "" }, combos.Select(c => c.SelectedItem));
                Assert.Equal("Deutschland", Find<ComboBox>(page, "cboCountryDefault").SelectedItem);

                // Clearing both ZIP and city makes Next refuse with a single message.
                combos[3].SelectedItem = "";
                combos[4].SelectedItem = "";
                m_Wizard.GoNext();
                Assert.Same(page, Current);
                Assert.Equal(new[] { "Spaltenzuweisung" }, m_Messages);

                // The city alone is enough to pass.
                combos[4].SelectedItem = "Ort";
                NextTo<Page05_Geocoding>();
                GeoCoderApplication app = GeoCoderApplication.Current;
                // Empty choices are stored as null. The country default comes from its own combo
                // box.
                Assert.Equal(("ID", "Straße", null, null, "Ort", "Deutschland"), (app.IDColumn, app.StreetColumn, app.HouseNumberColumn, app.PLZColumn, app.CityColumn, app.CountryDefault));
                Assert.Same(app.ImportDataProvider.Table, app.DataSource);
                // The export's column mapping points at the same DataColumn objects as the import
                // table.
                Assert.Same(app.DataSource.Columns["Straße"], app.Export.StreetColumn);
                Assert.Null(app.Export.PLZColumn);
            });
        }

        [Fact]
        public void Criteria_WeightsMustTotal100()
        {
            Run(() =>
            {
                OpenAtColumns();
                var geocoding = NextTo<Page05_Geocoding>();
                // a criterion with a second settings page still has one weight
                var filters = GeoCoderApplication.Current.GeoCoderProcess.FilterManager.Filter.Where(f => f.Key != "Land").Select(f => f.Value).ToArray();
                filters[0].PropertyPages.Add(new WizardPage());
                Find<Button>(geocoding, "btnFilter").PerformClick();
                filters[0].PropertyPages.RemoveAt(1);
                var criteria = Assert.IsType<Page04_Filter>(Current);
                // One weight control per filter shows that a filter with two settings pages is
                // still counted once.
                Assert.Equal(filters.Length, FindAll(criteria).OfType<NumericUpDown>().Count(n => n.Name != "numTotalPercent"));
                NumericUpDown weight = FindAll(criteria).OfType<NumericUpDown>().First(n => n.Name != "numTotalPercent");
                // A weight of one more makes the total exceed 100, so Next is refused with an
                // error box.
                weight.Value += 1;
                m_Wizard.GoNext();
                Assert.Same(criteria, Current);
                Assert.Equal(new[] { "Fehler" }, m_Messages);

                weight.Value -= 1;
                // With the total back at 100, the question that follows is answered No. The wizard
                // then returns to the geocoding page and drops the criteria page.
                m_Answer = title => DialogResult.No;
                m_Wizard.GoNext();
                Assert.Same(geocoding, Current);
                Assert.DoesNotContain(criteria, m_Wizard.Pages);
            });
        }

        [Fact]
        public void Import_FailedQuotaRequestIsReported_NextWorksAgain()
        {
            Run(() =>
            {
                OpenAtColumns();
                // Going back from the column page reaches the page whose Next asks the service for
                // the quota.
                m_Wizard.GoBack();
                WizardPage table = Current;
                // With the host stopped, that request fails. The failure must be reported, and the
                // wizard must stay on the page.
                m_Service.Dispose();
                m_Wizard.GoNext();
                Pump(() => m_Messages.Count > 0);
                Assert.Equal(new[] { "Fehler" }, m_Messages);
                Assert.Same(table, Current);

                // After a restart on the same port, Next gets through again.
                StartService();
                NextTo<Page02_AssignColumns>();
            });
        }

        [Fact]
        public void Geocoding_TurnsImportedRowsIntoGeocodedItems_LostConnectionIsReported()
        {
            Run(() =>
            {
                OpenAtColumns();
                var page = NextTo<Page05_Geocoding>();
                m_Service.Dispose();
                // Starting without a service reports the lost connection and leaves Next disabled.
                Find<Button>(page, "btnStart").PerformClick();
                Pump(() => m_Messages.Count > 0);
                Assert.Equal(new[] { "Verbindung verloren" }, m_Messages);
                Assert.False(m_Wizard.NextButton.Enabled);

                StartService();
                Geocode();

                // All four CSV rows become work items. The house number "1" is split off from the
                // street column.
                Assert.Equal(4, GeoCoderApplication.Current.GeoCoderProcess.ProcessList.WorkItems.Count);
                GeoCoderItem berlin = Item("1");
                Assert.Equal(("Platz der Republik", "1", "11011"), (berlin.Address.Street.Name, berlin.Address.Street.Housenumber, berlin.Address.ZIP));
                Assert.Equal(ResultState.ExactMatch, berlin.State);
                // The latitude is compared to 5 decimal places.
                Assert.Equal(52.51862, berlin.Results[0].Latitude, 5);
                Assert.Equal(ResultState.ExactMatch, Item("4").State);
                Assert.Equal(ResultState.NoResult, Item("3").State);
                Assert.Equal(4, GeoCoderApplication.Current.GeoCoderProcess.Statistic.AddressProcessed);
                Assert.NotEqual("", GeoCoderApplication.Current.Duration);
            });
        }

        [Fact]
        public void ConflictResolution_ResolvesMarkedCandidate_MovesCounts()
        {
            Run(() =>
            {
                OpenAtColumns();
                Geocode();
                var statistic = GeoCoderApplication.Current.GeoCoderProcess.Statistic;
                // The count is read before resolving, so the later check can see it move by one.
                int ambiguous = statistic.AmbiguousResults;
                Assert.Equal(ResultState.AmbiguousMatch, Item("2").State);

                var conflicts = NextTo<Page07_ConflictResolution>();
                ListView candidates = Find<ListView>(conflicts, "lvConflicts");
                // The row without a house number has two candidates.
                Assert.Equal(2, candidates.Items.Count);
                Result chosen = Item("2").Results[1];
                candidates.Items[1].Selected = true;
                // Answering No keeps the conflict page and leaves the item ambiguous.
                m_Answer = title => DialogResult.No;
                m_Wizard.GoNext();
                Assert.Same(conflicts, Current);
                Assert.Equal(ResultState.AmbiguousMatch, Item("2").State);
                m_Answer = title => DialogResult.Yes;
                // Answering Yes applies the marked candidate on the way to the export page.
                NextTo<Page08_DataExport>();

                Assert.Contains("Speichern", m_Messages);
                Assert.Equal(ResultState.ExactMatch, Item("2").State);
                // Only the chosen candidate remains on the item. One result moves from ambiguous
                // to manually resolved.
                Assert.Same(chosen, Assert.Single(Item("2").Results));
                Assert.Equal((ambiguous - 1, 1), (statistic.AmbiguousResults, statistic.ConflictResolutiuonResults));
            });
        }

        [Fact]
        public void Export_WritesTheChosenSets()
        {
            Run(() =>
            {
                OpenAtColumns();
                Geocode();
                ChooseExport("Textdatei");
                m_Wizard.GoNext();
                string file = Path.Combine(m_Dir, "ergebnis.csv");
                // The first text box on the page after the format choice receives the target file.
                FindAll(Current).OfType<TextBox>().First().Text = file;

                var options = NextTo<Page09_DataExportOptions>();
                foreach (CheckBox set in FindAll(Find<GroupBox>(options, "grpSets")).OfType<CheckBox>())
                    set.Checked = set.Name == "chkFinished" || set.Name == "chkStatistic";
                NextTo<Page10_ExportingData>();
                Pump(() => m_Wizard.PanelBottom.Controls["btnNewGeoCoding"].Enabled);

                Assert.Equal(new[] { "ergebnis.csv", "ergebnis_Statistik.csv" }, Directory.GetFiles(m_Dir, "ergebnis*").Select(Path.GetFileName).OrderBy(f => f));
                string[] finished = File.ReadAllLines(file);
                Assert.Equal(3, finished.Length);
                Assert.Contains(finished, l => l.StartsWith("1;") && l.Contains("52"));
                Assert.True(GeoCoderApplication.Current.GeoCoderProcess.IsResultExported);

                // back to the geocoder's page: Next starts the process anew, nothing of it is exported
                while (!(Current is BriveVik.GeoCoder.GeoProvider.Here.HereMapsCredentialsPage))
                    m_Wizard.GoBack();
                m_Wizard.GoNext();
                Assert.False(GeoCoderApplication.Current.GeoCoderProcess.IsResultExported);
            });
        }

        [Fact]
        public void Export_AFailedSetIsReportedAndStopsTheExport_AFurtherExportToTheClipboardWorks()
        {
            Run(() =>
            {
                OpenAtColumns();
                Geocode();
                ChooseExport("Textdatei");
                m_Wizard.GoNext();
                FindAll(Current).OfType<TextBox>().First().Text = Path.Combine(m_Dir, "ergebnis.csv");
                // a folder has the name of the file for the not geocoded rows
                Directory.CreateDirectory(Path.Combine(m_Dir, "ergebnis_NichtErfolgreich.csv"));
                var options = NextTo<Page09_DataExportOptions>();
                foreach (CheckBox set in FindAll(Find<GroupBox>(options, "grpSets")).OfType<CheckBox>())
                    set.Checked = set.Name == "chkFinished" || set.Name == "chkUnfinished" || set.Name == "chkStatistic";
                var exporting = NextTo<Page10_ExportingData>();
                Label status = Find<Label>(exporting, "lblExport2");
                // The pump waits until both the error box and the enabled new-geocoding button
                // have appeared.
                Pump(() => m_Messages.Contains("Fehler") && m_Wizard.PanelBottom.Controls["btnNewGeoCoding"].Enabled);

                Assert.Equal("Fehler beim Exportieren aufgetreten.", status.Text);
                Assert.Single(m_Messages, "Fehler");
                Assert.False(GeoCoderApplication.Current.GeoCoderProcess.IsResultExported);
                // The statistic file is missing, so the sets after the failing one were not
                // written.
                Assert.False(File.Exists(Path.Combine(m_Dir, "ergebnis_Statistik.csv")));

                // Beenden, but the result is not exported: asked once, answered No, the wizard stays, Beenden too
                m_Answer = title => DialogResult.No;
                int asked = 0;
                // Counting FormClosing shows that the Finish button raises exactly one close
                // attempt.
                m_Wizard.FormClosing += (s, e) => asked++;
                m_Wizard.FinishButton.PerformClick();
                Assert.True(m_Wizard.Visible && m_Wizard.FinishButton.Enabled);
                Assert.Equal(1, asked);
                m_Answer = title => DialogResult.Yes;

                // back to the format, the clipboard now
                while (!(Current is Page08_DataExport))
                    m_Wizard.GoBack();
                ChooseExport("Zwischenablage");
                options = NextTo<Page09_DataExportOptions>();
                foreach (CheckBox set in FindAll(Find<GroupBox>(options, "grpSets")).OfType<CheckBox>())
                    set.Checked = set.Name == "chkFinished";
                // The clipboard is preset so that the check below can only pass on newly written
                // content.
                Clipboard.SetText("leer");
                NextTo<Page10_ExportingData>();
                Assert.Contains("Platz der Republik 1", Clipboard.GetText());
                Assert.Equal("Exportvorgang erfolgreich abgeschlossen.", status.Text);
                Assert.True(GeoCoderApplication.Current.GeoCoderProcess.IsResultExported);
            });
        }

        [Fact]
        public void ExportOptions_UpdateOnlyForATableSource_ClipboardKeepsTheGeocodedRows()
        {
            Run(() =>
            {
                // no earlier choice of sets, as at the program's start
                GeoCoderApplication.Current.Export.Option = BriveVik.GeoCoder.Common.Export.ExportOptions.None;
                OpenAtColumns();
                Geocode();
                ChooseExport("Zwischenablage");
                var options = NextTo<Page09_DataExportOptions>();
                var (update, combined, ambiguous) = (Find<RadioButton>(options, "rbUpdate"), Find<CheckBox>(options, "chkCombinedExport"), Find<CheckBox>(options, "chkAmbiguous"));
                // For a clipboard target, update and combined export are disabled.
                Assert.False(update.Enabled || combined.Enabled);
                Assert.Equal(new[] { "chkFinished" }, FindAll(Find<GroupBox>(options, "grpSets")).OfType<CheckBox>().Where(c => c.Checked).Select(c => c.Name));

                // a SQL Server table exported to SQL Server can be updated, the ambiguous set not
                GeoCoderApplication app = GeoCoderApplication.Current;
                var (import, clipboard) = (app.ImportDataProvider, app.ExportDataProvider);
                (app.ImportDataProvider, app.ExportDataProvider) = (new SQLServerDataProvider(), new SQLServerDataWriter());
                // Re-entering the options page through NextPage makes it read the swapped
                // providers again.
                m_Wizard.NextPage = options;
                m_Wizard.GoNext();
                Assert.True(update.Enabled && combined.Enabled);
                ambiguous.Checked = true;
                update.Checked = true;
                // Choosing update unchecks and disables the ambiguous set.
                Assert.False(ambiguous.Enabled || ambiguous.Checked);
                // The option is switched back to new tables before the clipboard writer is
                // restored, so the export below writes fresh rows.
                Find<RadioButton>(options, "rbNewTables").Checked = true;
                (app.ImportDataProvider, app.ExportDataProvider) = (import, clipboard);

                NextTo<Page10_ExportingData>();
                Pump(() => m_Wizard.PanelBottom.Controls["btnNewGeoCoding"].Enabled);
                Assert.Contains("Platz der Republik 1", Clipboard.GetText());
            });
        }

        [Fact]
        public void Chooser_ReverseGeocodingIsNotSupported()
        {
            Run(() =>
            {
                // Answer closes the box the button shows, and m_Texts records its text.
                Answer();
                using (var chooser = new frmChooseGeocoding())
                {
                    chooser.Show();
                    Find<Button>(chooser, "btnReverseGeocoding").PerformClick();
                    Assert.True(chooser.Visible);
                }
                Assert.Equal(new[] { "Wird zur Zeit nicht unterstützt!" }, m_Texts);
            });
        }

        [Fact]
        public void Statistic_ShowsTheCountsAndTheDuration()
        {
            Run(() =>
            {
                OpenAtColumns();
                Geocode();
                // distinct counts (the run gives 4, 4, 2, 1, 1, 0, 0, 0), so no row can show another's
                var s = GeoCoderApplication.Current.GeoCoderProcess.Statistic;
                (s.AddressCount, s.ErrorResults, s.DroppedResults, s.NotProcessed) = (9, 3, 5, 6);
                var page = NextTo<Page06_GeocoderStatistic>();
                string[] texts = Find<TableLayoutPanel>(page, "tlpStatistic").Controls.Cast<Control>().Select(c => c.Text).ToArray();
                Assert.Equal(new[]
                {
                    "Anzahl Datensätze:", "9", "Bearbeitete Datensätze:", "4", "Eindeutig geocodiert:", "2", "Mehrdeutige Adressen:", "1",
                    "Fehlerhafte Geocodierung:", "3", "davon verworfen:", "5", "Manuell aufgelöst:", "0", "Nicht bearbeitet:", "6",
                    "Dauer:", GeoCoderApplication.Current.Duration
                }, texts);
                // The duration is shown as hours, minutes and seconds with two digits each.
                Assert.Matches(@"^\d\d:\d\d:\d\d$", texts.Last());
            });
        }

        [Fact]
        public void Keys_CtrlUpDownTogglesInternalSettings_Ctrl0OpensOneTetris()
        {
            Run(() =>
            {
                Open();
                // OnKeyDown is protected, so key presses are sent to the wizard via reflection.
                MethodInfo onKeyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
                Action<Keys> press = keys => onKeyDown.Invoke(m_Wizard, new object[] { new KeyEventArgs(keys) });
                Control brasaTro = m_Wizard.PanelBottom.Controls["btnBrasaTro"];
                Assert.False(brasaTro.Visible);
                press(Keys.Control | Keys.Up);
                Assert.True(brasaTro.Visible);
                press(Keys.Control | Keys.Down);
                Assert.False(brasaTro.Visible);

                // Zero without Control opens nothing. Ctrl with either zero key opens the game,
                // and a second press keeps the single open instance.
                press(Keys.D0);
                Assert.Empty(Application.OpenForms.OfType<EasterEggTetris>());
                press(Keys.Control | Keys.NumPad0);
                Form tetris = Assert.Single(Application.OpenForms.OfType<EasterEggTetris>());
                Assert.True(tetris.Visible);
                Assert.Equal("Tetris", tetris.Text);
                press(Keys.Control | Keys.D0);
                Assert.Same(tetris, Assert.Single(Application.OpenForms.OfType<EasterEggTetris>()));

                // once closed, Ctrl+0 opens a fresh one
                tetris.Close();
                // After the window is closed, the same keys open a new instance.
                press(Keys.Control | Keys.D0);
                Form again = Assert.Single(Application.OpenForms.OfType<EasterEggTetris>());
                Assert.NotSame(tetris, again);
                again.Close();
            });
        }

        [Fact]
        public void Closing_UnexportedResultAsksFirst()
        {
            Run(() =>
            {
                OpenAtColumns();
                Geocode();
                // Messages from the geocoding run are cleared, so only the closing question is
                // counted.
                m_Messages.Clear();
                m_Answer = title => DialogResult.No;
                // Answering No to the warning cancels the close. Answering Yes on the second try
                // hides the wizard.
                m_Wizard.Close();
                Assert.Equal(new[] { "Warnung" }, m_Messages);
                Assert.True(m_Wizard.Visible);

                m_Answer = title => DialogResult.Yes;
                m_Wizard.Close();
                Assert.Equal(2, m_Messages.Count);
                Assert.False(m_Wizard.Visible);
            });
        }

        [Fact]
        public void Start_AnnouncesANewerServicePack_LoadsCountries_NamesMissingFiles()
        {
            Run(() =>
            {
                string folder = Path.Combine(m_Dir, "service");
                Directory.CreateDirectory(folder);
                // The service's data files are copied into a folder of the test's own, next to an
                // update file.
                foreach (string file in new[] { "addresses.csv", "customers.csv" })
                    File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(folder, file));
                // Adding 1 to the executable's build number makes the announced service pack newer
                // than the running build.
                int newer = FileVersionInfo.GetVersionInfo(BriveVik.Common.Logging.LogFileTraceListener.ExecutablePath).FileBuildPart + 1;
                File.WriteAllText(Path.Combine(folder, "update.json"), "{\"ServicePack\": " + newer + ", \"DownloadUrl\": \"http://localhost/ZenleVex_SP.zip\"}");
                // The host is restarted on the same port with the new folder.
                m_Service.Dispose();
                StartService(folder);
                (int autoUpdate, string url) = (Registry.ReadValue("UpdateService", "AutoUpdate", -1), Settings.Default.UpdateServiceUrl);
                var countries = GeoCoderApplication.Current.CountryManager;
                ((System.Collections.IList)countries.GetType().GetField("m_Countries", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(countries)).Clear();
                try
                {
                    // Automatic updates are switched on and pointed at the local host. The saved
                    // values are written back in the finally block.
                    Registry.WriteValue("UpdateService", "AutoUpdate", 1);
                    Settings.Default.UpdateServiceUrl = $"http://localhost:{m_Port}/update";
                    Open();
                    Assert.Contains("Neues ServicePack verfügbar (" + newer + ")", m_Wizard.Text);
                    Assert.Equal("Germany", countries.GetItem(276)?.Names["en"]);
                    // At startup the title shows the newer pack, the countries are loaded, and no
                    // message box appears.
                    Assert.Empty(m_Messages);
                }
                finally
                {
                    Registry.WriteValue("UpdateService", "AutoUpdate", autoUpdate);
                    Settings.Default.UpdateServiceUrl = url;
                }

                string empty = Directory.CreateDirectory(Path.Combine(m_Dir, "leer")).FullName;
                string warning = Miscellaneous.CheckRequiredFiles(empty);
                // Each missing file name appears on a line of its own. A folder that holds all
                // required files gives an empty string.
                Assert.Contains("\nCountries.xml\nAddressSpecialCaseDefinition.xml\n", warning);
                Assert.Equal("", Miscellaneous.CheckRequiredFiles(Application.StartupPath));
            });
        }
    }
}
