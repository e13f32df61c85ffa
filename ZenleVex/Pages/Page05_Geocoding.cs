/*
 * Builds the geocoding work items from the imported rows and runs the geocoding process. On
 * activation the process is reset and one GeoCoderItem is built per row, unless the process
 * already has processed items. Start subscribes to the process's three events, awaits
 * ProcessAddresses with at most two runs, and unsubscribes in finally. ProgressChanged begins a
 * pass and resets the bar, Progress moves the bar on, and BeforeNextRun asks whether to run again.
 * UpdateButtons derives every button state and CanNext from whether a run is active and whether
 * items were processed.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.GeoCoder.Common;
using BriveVik.GeoCoder.Common.Address;
using BriveVik.GeoCoder.Common.EventArgs;
using BriveVik.GeoCoder.Common.Exceptions;
using BriveVik.GeoCoder.Engine;

namespace ZenleVex.Pages
{
    /// <summary>
    /// Turns the imported rows into work items and geocodes them; the rating criteria can be
    /// changed before the start.
    /// </summary>
    public class Page05_Geocoding : WizardPage
    {
        /// <summary>
        /// m_ProgressCount counts Progress events since the last ProgressChanged. m_FirstPass tells
        /// the first ProgressChanged of a run apart from the later ones.
        /// </summary>
        private int m_ProgressCount;
        private bool m_FirstPass;

        private Label lblAddresses;
        private Button btnFilter;
        private Button btnStart;
        private ProgressBar pbProgress;
        private Label lblAction;
        private Label lblProgress;
        private ToolTip tt;
        private IContainer components;

        public Page05_Geocoding()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The process is read from GeoCoderApplication on each access rather than being held by
        /// the page.
        /// </summary>
        private BriveVik.GeoCoder.GeoCoderProcess.GeoCoderProcess Process
        {
            get { return GeoCoderApplication.Current.GeoCoderProcess; }
        }

        private void Page05_Geocoding_PageActivating(object sender, EventArgs e)
        {
            ParentWizard.CaptionImage = Properties.Resources.Page4_CaptionImage;

            // Results of a finished run are kept when the user comes back to this page; otherwise
            // the items are built anew, since the columns may have changed.
            if (!Process.HasProcessedItems)
            {
                BuildWorkItems();
                pbProgress.Value = 0;
                lblAction.Text = "";
                lblProgress.Text = "";
            }

            // Excluded items stay in the list and count in the first number; IsExcluded was set
            // during BuildWorkItems.
            lblAddresses.Text = string.Format("Es wurden {0} Adressen geladen, davon sind {1} von der Geocodierung ausgeschlossen.",
                Process.ProcessList.WorkItems.Count, Process.ProcessList.WorkItems.Count(i => i.IsExcluded));
            UpdateButtons(false);
        }

        /// <summary>
        /// Each imported row becomes one item: the street column is split by the country's street
        /// expressions unless the house number has its own column; a row without country gets the
        /// default country.
        /// </summary>
        private void BuildWorkItems()
        {
            GeoCoderApplication app = GeoCoderApplication.Current;
            Process.ResetGeoCoderProcess();

            foreach (DataRow row in app.DataSource.Rows)
            {
                Address address = new Address();
                // Without an ID column, Key keeps the value a new Address has.
                if (app.IDColumn != null)
                    address.Key = row[app.IDColumn];

                // GetValue returns "" for an unassigned column, so without a country column every
                // row gets the default country.
                string country = GetValue(row, app.CountryColumn);
                if (string.IsNullOrEmpty(country))
                    country = app.CountryDefault;
                address.CountryName = country;
                address.CountryISO = app.CountryManager.MatchCountry(country);

                address.Street.Original = GetValue(row, app.StreetColumn);
                if (app.HouseNumberColumn != null)
                {
                    // With a separate house-number column, the street text is used unchanged as
                    // the name.
                    address.Street.Name = address.Street.Original;
                    address.Street.Housenumber = GetValue(row, app.HouseNumberColumn);
                }
                else
                {
                    // An unknown country has no street expressions; the default country's are used.
                    address.Street.PrepareStreet(app.CountryManager.GetItem(country) ?? app.CountryManager.GetItem(app.CountryDefault));
                }

                address.ZIP = GetValue(row, app.PLZColumn);
                // OriginalZIP holds the zip exactly as read, before CheckZipCode receives the
                // item.
                address.OriginalZIP = address.ZIP;
                address.City.Name = GetValue(row, app.CityColumn);

                GeoCoderItem item = new GeoCoderItem(address);
                // The zip check and the exclusion check run on each item before it is added, so
                // the exclusion count is complete after the loop.
                app.CountryManager.CheckZipCode(item, app.CountryDefault);
                Process.AddressPreparation.CheckForExclusion(item);
                Process.ProcessList.WorkItems.Add(item);
            }

            TraceHelper.TraceInformation("Info: " + Process.ProcessList.WorkItems.Count + " Adressen für die Geocodierung vorbereitet");
        }

        private static string GetValue(DataRow row, string column)
        {
            // Convert.ToString turns DBNull into "", and Trim makes " 12345 " into "12345". A null
            // column name gives "" without indexing the row.
            return column == null ? "" : Convert.ToString(row[column]).Trim();
        }

        private void UpdateButtons(bool running)
        {
            // Start needs unfinished items, so it stays disabled once every item is finished.
            btnStart.Enabled = !running && Process.ProcessList.GetUnfinishedItems().Count > 0;
            // The criteria can only be changed before any item has been processed.
            btnFilter.Enabled = !running && !Process.HasProcessedItems;
            CanBack = !running;
            // Next only after a run.
            CanNext = !running && Process.HasProcessedItems;
            ValidatePage(true);
        }

        private void btnFilter_Click(object sender, EventArgs e)
        {
            // Page04 removes itself again when it is left.
            Page04_Filter filterPage = new Page04_Filter();
            // The page is inserted just after this one and set as NextPage, so GoNext goes to it.
            ParentWizard.Pages.Insert(ParentWizard.GetPageIndex(this) + 1, filterPage);
            ParentWizard.NextPage = filterPage;
            ParentWizard.GoNext();
        }

        private async void btnStart_Click(object sender, EventArgs e)
        {
            var process = Process;
            // A further run takes the unsuccessful items again with their prepared addresses; the
            // user is asked before it (BeforeNextRun).
            ((BriveVik.GeoCoder.GeoCoderProcess.SingleGeoCoderProcess)process).GeoCoderDefinition.MaximumOfRuns = 2;
            // The buttons are disabled before the await, so Start cannot be clicked again while a
            // run is in progress.
            UpdateButtons(true);
            // Each run starts on the first-pass count of ProgressChanged.
            m_FirstPass = true;
            process.Progress += Process_Progress;
            process.ProgressChanged += Process_ProgressChanged;
            process.BeforeNextRun += Process_BeforeNextRun;

            // The time includes BeforeNextRun questions, since they are shown while
            // ProcessAddresses is running.
            Stopwatch watch = Stopwatch.StartNew();
            try
            {
                await process.ProcessAddresses();
            }
            catch (ConnectionLostException ex)
            {
                TraceHelper.TraceError("Fehler: Verbindung zum Geocodierungsdienst verloren", ex);
                MessageBox.Show(this, "Die Verbindung zum Geocodierungsdienst wurde unterbrochen.\nBitte prüfen Sie Ihre Internetverbindung und starten Sie die Geocodierung erneut.\n\n" + ex.Message,
                    "Verbindung verloren", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (InsufficentTransactionException ex)
            {
                TraceHelper.TraceError("Fehler: Kontingent erschöpft", ex);
                MessageBox.Show(this, "Ihr Kontingent für die Geocodierung ist erschöpft.\nDie bisher geocodierten Adressen können Sie weiterhin exportieren.\n\n" + ex.Message,
                    "Kein Kontingent verfügbar", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                // The process wraps other errors in an exception without message.
                TraceHelper.DisplayError(this, ex.InnerException ?? ex);
            }
            finally
            {
                watch.Stop();
                // Removing the handlers keeps a later Start from subscribing twice, which would
                // count each address twice.
                process.Progress -= Process_Progress;
                process.ProgressChanged -= Process_ProgressChanged;
                process.BeforeNextRun -= Process_BeforeNextRun;
            }

            // Example: an elapsed time of 1:02:03.4 is stored as "01:02:03".
            GeoCoderApplication.Current.Duration = watch.Elapsed.ToString(@"hh\:mm\:ss");
            // The bar is shown full even after a caught error.
            pbProgress.Value = pbProgress.Maximum;
            lblProgress.Text = string.Format("{0} von {1} Adressen bearbeitet, Dauer {2}",
                process.Statistic.AddressProcessed, process.ProcessList.WorkItems.Count, GeoCoderApplication.Current.Duration);
            TraceHelper.TraceInformation("Info: Geocodierung beendet; Dauer: " + GeoCoderApplication.Current.Duration);
            UpdateButtons(false);
        }

        private void Process_ProgressChanged(object sender, BriveVik.GeoCoder.Common.EventArgs.ProgressChangedEventArgs e)
        {
            // The first pass takes the unfinished items, later passes the unsuccessful ones.
            int count = m_FirstPass ? Process.ProcessList.GetUnfinishedItems().Count : Process.ProcessList.GetUnSuccessfullItems().Count;
            // From here on the passes of this run count the unsuccessful items.
            m_FirstPass = false;
            m_ProgressCount = 0;
            // Example: with no items to process the count is 0, and Maximum becomes 1 so the bar
            // keeps a positive range.
            pbProgress.Maximum = Math.Max(1, count);
            pbProgress.Value = 0;
            lblAction.Text = string.Format("{0} Durchlauf {1} von {2}, {3} ({4} von {5})",
                e.Action, e.CurrentRun, e.MaxRun, e.CurrentGeoCoderName, e.CurrentGeoCoder, e.MaxGeoCoder);
        }

        private void Process_Progress(object sender, ProgressEventArgs e)
        {
            m_ProgressCount++;
            // Min keeps Value within Maximum when more events arrive than were counted; a value
            // above Maximum would throw ArgumentOutOfRangeException.
            pbProgress.Value = Math.Min(m_ProgressCount, pbProgress.Maximum);
            lblProgress.Text = string.Format("{0} von {1} Adressen", m_ProgressCount, pbProgress.Maximum);
        }

        private void Process_BeforeNextRun(object sender, BeforeNextRunArgs e)
        {
            string msg = string.Format("{0} Adressen konnten nicht eindeutig geocodiert werden.\n" +
                "Sollen diese in einem weiteren Durchlauf mit aufbereiteten Adressen erneut geocodiert werden?\n\n" +
                "Verfügbares Kontingent: {1}", e.ItemCountNextRun, e.AvalibleTransactions);
            // Any answer other than Yes cancels the further run.
            e.Cancel = MessageBox.Show(this, msg, "Weiterer Durchlauf", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes;
        }

        private void Page05_Geocoding_NextPressed(object sender, CancelEventArgs e)
        {
            // The criteria page is reached through Next as well.
            if (ParentWizard.NextPage is Page04_Filter)
                return;
            // Without a finished run, CanNext is false and the wizard stays here.
            e.Cancel = !CanNext;
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.tt = new ToolTip(this.components);
            this.lblAddresses = new Label();
            this.btnFilter = new Button();
            this.btnStart = new Button();
            this.pbProgress = new ProgressBar();
            this.lblAction = new Label();
            this.lblProgress = new Label();
            this.SuspendLayout();
            // 
            // lblAddresses
            // 
            this.lblAddresses.Location = new System.Drawing.Point(40, 25);
            this.lblAddresses.Name = "lblAddresses";
            this.lblAddresses.Size = new System.Drawing.Size(530, 30);
            // 
            // btnFilter
            // 
            this.btnFilter.Location = new System.Drawing.Point(40, 70);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(150, 26);
            this.btnFilter.TabIndex = 1;
            this.btnFilter.Text = "Bewertungskriterien";
            this.tt.SetToolTip(this.btnFilter, "Bewertungskriterien der Geocodierungsergebnisse ändern");
            this.btnFilter.Click += new EventHandler(this.btnFilter_Click);
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(420, 70);
            this.btnStart.Name = "btnStart";
            this.btnStart.Size = new System.Drawing.Size(150, 26);
            this.btnStart.TabIndex = 0;
            this.btnStart.Text = "Geocodierung starten";
            this.tt.SetToolTip(this.btnStart, "Startet die Geocodierung der geladenen Adressen");
            this.btnStart.Click += new EventHandler(this.btnStart_Click);
            // 
            // pbProgress
            // 
            this.pbProgress.Location = new System.Drawing.Point(40, 140);
            this.pbProgress.Name = "pbProgress";
            this.pbProgress.Size = new System.Drawing.Size(530, 23);
            // 
            // lblAction
            // 
            this.lblAction.Location = new System.Drawing.Point(40, 118);
            this.lblAction.Name = "lblAction";
            this.lblAction.Size = new System.Drawing.Size(530, 18);
            // 
            // lblProgress
            // 
            this.lblProgress.Location = new System.Drawing.Point(40, 170);
            this.lblProgress.Name = "lblProgress";
            this.lblProgress.Size = new System.Drawing.Size(530, 18);
            // 
            // Page05_Geocoding
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Caption = "Geocodierung";
            this.Description = "Die Adressen werden geocodiert. Bei Bedarf können Sie vorher die Bewertungskriterien anpassen.";
            this.Controls.Add(this.lblAddresses);
            this.Controls.Add(this.btnFilter);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.lblAction);
            this.Controls.Add(this.pbProgress);
            this.Controls.Add(this.lblProgress);
            this.Name = "Page05_Geocoding";
            this.ShowFinish = false;
            this.Size = new System.Drawing.Size(611, 350);
            this.PageActivating += new EventHandler(this.Page05_Geocoding_PageActivating);
            this.NextPressed += new CancelEventHandler(this.Page05_Geocoding_NextPressed);
            this.ResumeLayout(false);
        }
    }
}
