/*
 * Main window of a wizard that walks the user through geocoding: it adds an optional license page
 * and then the fixed sequence of pages, and puts extra buttons into the wizard's bottom panel. At
 * construction it loads proxy settings and initializes the file loader and geocoder manager. On
 * Load it checks for updates, required files and country definitions. Most handlers read or reset
 * state on the shared GeoCoderApplication.Current object, which is also where the pages keep their
 * choices. Finish is blocked until an import source and a postcode or city column are set. Closing
 * warns when results have not been exported.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Common.Utilities.UI_Helper;
using BriveVik.DataWriter;
using BriveVik.GeoCoder.Common;
using BriveVik.GeoCoder.Common.Helper;
using BriveVik.GeoCoder.Engine;
using BriveVik.GeoCoder.Filter;
using BriveVik.GeoCoder.GeoCoderProcess;
using BriveVik.Helper.Tetris;
using ZenleVex.Pages;
using ZenleVex.Properties;

namespace ZenleVex
{ /// <summary>
  /// Summary description for frmMain.
  /// </summary>
    public class frmMain : WizardDialog, ILastWizardPage
    {
        public frmMain()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // The header image is set only after InitializeComponent has built the base wizard's
            // title controls.
            WizardTitle.DefaultBackgroundImage = Resources.frmMain_Header;

            PanelTitle.BackgroundImageLayout = ImageLayout.None;
            PanelTitle.Size = new Size(353, 77);

            btnCancel.Text = "Beenden";
            // btnOptions is still added to the bottom panel below, but it stays hidden unless
            // something later sets Visible.
            btnOptions.Visible = false;

            // Buttons einbauen
            PanelBottom.Controls.Add(btnInfo);
            PanelBottom.Controls.Add(btnOptions);
            PanelBottom.Controls.Add(btnLoadFilterSettings);
            PanelBottom.Controls.Add(btnSaveFilterSettings);
            PanelBottom.Controls.Add(btnNewGeoCoding);
            PanelBottom.Controls.Add(btnSaveConflictFile);
            PanelBottom.Controls.Add(btnBrasaTro);

            // The right margin is computed once from the form width at construction and is not
            // updated on resize; for example, a width of 700 gives a margin of 540, replacing the
            // designer value of 185.
            PanelBottom.Controls["btnNewGeoCoding"].Margin = new Padding(0, 0, Size.Width - 160, 0);

            // Pages are added before the geocoder engine is initialized, so page construction must
            // not depend on that initialization.
            AddPages();

            // Läd die Proxy Einstellungen,
            // so dass später der Zugriff mit Proxyconnection.cs
            // möglich ist.
            frmProxyCredentials.LoadProxySettings();

            try
            {
                // FileLoader must be initialized first because its GeoCoder is handed to the
                // manager on the next line. A failure is shown to the user but does not stop
                // construction, so the form still opens.
                GeoCoderApplication.Current.FileLoader.Initialize();
                GeoCoderApplication.Current.GeoCoderManager.Initialize(GeoCoderApplication.Current.FileLoader.GeoCoder);
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this, ex);
            }
        }

        public bool ShowOptions { get; set; }

        private void AddPages()
        {
            //If not licensed for standard geocoder only version, insert license page
            if (!GeoCoderApplication.Current.License.IsGeocoderLicensed())
            {
                // When the license check fails, the license page becomes index 0 and every later
                // page shifts by one.
                Pages.Add(new Page00_License());
            }

            Pages.Add(new Page03_ChooseGeocoder());
            Pages.Add(new Page01_DataImport());
            Pages.Add(new Page02_AssignColumns());
            Pages.Add(new Page05_Geocoding());
            Pages.Add(new Page06_GeocoderStatistic());
            Pages.Add(new Page07_ConflictResolution());
            Pages.Add(new Page08_DataExport());
            Pages.Add(new Page09_DataExportOptions());
            Pages.Add(new Page10_ExportingData());
        }

        #region ILastPage Members

        public WizardPage LastPage
        {
            get { return m_LastPage; }
            set { m_LastPage = value; }
        }

        #endregion ILastPage Members

        //------------------------------------------------------------------
        // UI Events
        //------------------------------------------------------------------

        // fragt die verschiedenen Anforderungen hinsichtlich Datenverzeichnis,
        // gewählter Datenquelle (ok) und Spaltenzuweisungen (ok, aber noch
        // nicht dynamisch gemacht) ab
        private bool Valid
        {
            // True only when an import provider exists and can retrieve data, and at least one of
            // the postcode or city columns is assigned; for example, a city column with no
            // postcode column still passes.
            get
            {
                if (GeoCoderApplication.Current.ImportDataProvider == null) return false;
                if (!GeoCoderApplication.Current.ImportDataProvider.CanRetrieveData) return false;

                if ((GeoCoderApplication.Current.PLZColumn == null) && (GeoCoderApplication.Current.CityColumn == null)) return false;

                return true;
            }
        }

        private void frmMain_Load(object sender, System.EventArgs e)
        {
            // The title starts as the product name and is only extended if an update is found.
            Title = Application.ProductName;

            try
            {
                if (GeoCoderApplication.Current.Version.CheckOnStartUp)
                {
                    // Update-check errors are only traced, so a failed check never blocks startup.
                    GeoCoderApplication.Current.Version.Check();

                    if (GeoCoderApplication.Current.Version.HasUpdate)
                        Title = Application.ProductName + " -- Neues ServicePack verfügbar (" + GeoCoderApplication.Current.Version.NewServicePack + ")";
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError("Fehler beim prüfen des Servicepacks!", ex, true);
            }

            // CheckRequiredFiles returns a message string; any non-empty result is shown as a
            // warning and loading continues.
            var checkRequiredFiles = Miscellaneous.CheckRequiredFiles(Application.StartupPath);
            if (!string.IsNullOrEmpty(checkRequiredFiles))
            {
                MessageBox.Show(checkRequiredFiles, "Warnung", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            try
            {
                // A missing countries file is traced separately from other load errors, and
                // neither case aborts Load.
                GeoCoderApplication.Current.CountryManager.LoadCountries();
            }
            catch (System.IO.FileNotFoundException ex)
            {
                TraceHelper.TraceError("Die Datei Countries.xml wurde im Programmverzeichnis nicht gefunden!", ex, true);
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError("Fehler beim laden der Länderdefinitionsdatei!", ex, true);
            }
        }

        private void frmMain_Finish(object sender, CancelEventArgs e)
        {
            // The OR keeps a cancel already set by another handler and adds the form's own check.
            // Once cancelled, the Finish button is disabled.
            e.Cancel = e.Cancel || !Valid;

            if (e.Cancel)
            {
                btnFinish.Enabled = false;
            }
        }

        private void frmMain_Cancel(object sender, System.EventArgs e)
        {
        }

        private void btnInfo_Click(object sender, System.EventArgs e)
        {
            frmInfo ltinfo = new frmInfo();
            ltinfo.ShowDialog(this);
        }

        private void btnOptions_Click(object sender, System.EventArgs e)
        {
            using (frmOptions options = new frmOptions())
            {
                options.FormBorderStyle = FormBorderStyle.FixedDialog;
                options.StartPosition = FormStartPosition.CenterParent;
                options.TopMost = false;
                options.ControlBox = true;
                options.Text = "Einstellungen";
                options.ShowDialog(this);
            }
        }

        private void btnNewGeoCoding_Click(object sender, EventArgs e)
        {
            // Clears every column assignment and run value kept on the shared application object,
            // so the following pages start empty.
            GeoCoderApplication.Current.CityColumn = null;
            GeoCoderApplication.Current.CountryDefault = "";
            GeoCoderApplication.Current.CountryISO = 276; // to force storing of this value in config file
            GeoCoderApplication.Current.HouseNumberColumn = null;
            GeoCoderApplication.Current.IDColumn = null;
            GeoCoderApplication.Current.PLZColumn = null;
            GeoCoderApplication.Current.StreetColumn = null;
            GeoCoderApplication.Current.Duration = "";

            GeoCoderApplication.Current.ExportDataProvider = null;

            GeoCoderApplication.Current.GeoCoderManager.SelectedGeoCoder.Clear();

            // Disposing and nulling the process returns to the state that FormClosing treats as
            // nothing to export.
            GeoCoderApplication.Current.GeoCoderProcess.Dispose();
            GeoCoderApplication.Current.GeoCoderProcess = null;

            // reset wizard
            // jump to select geocoder page

            int pageIndex = 0;
            // Finds the index of the choose-geocoder page, which is 0 when licensed and 1 when the
            // license page was inserted first. If no such page is found, the index stays 0.
            for(int i = 0; i < Pages.Count; i++)
            {
                WizardPage page = Pages[i] as Page03_ChooseGeocoder;
                if (page != null)
                    pageIndex = Pages.IndexOf(page);
            }

            // Dont go back to data export options
            // because there has been a cleanup. 
            Pages[pageIndex].CanBack = false;

            // Sets that page as the target before GoNext, so the wizard jumps straight back to
            // geocoder selection.
            NextPage = Pages[pageIndex];
            GoNext();
        }

        private void btnLoadFilterSettings_Click(object sender, EventArgs e)
        {
            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.Title = "Bewertungskriterien laden";
            openDialog.Filter = "ZenleVex Bewertungskriterien (*.ltrate)|*.ltrate";
            openDialog.CheckFileExists = true;
            openDialog.CheckPathExists = true;
            openDialog.RestoreDirectory = true;
            openDialog.Multiselect = false;

            if (DialogResult.OK == openDialog.ShowDialog())
            {
                string path = openDialog.FileName;

                try
                {
                    // The filter settings belong to the current GeoCoderProcess, so loading
                    // applies to the running process.
                    GeoCoderApplication.Current.GeoCoderProcess.FilterManager.ReadFilterSettings(path);

                    TraceHelper.TraceInformation("Bewertungskriterien geladen; Datei: " + path, null);

                    MessageBox.Show("Bewertungskriterien erfolgreich geladen!", "Erfolgreich geladen", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (System.IO.FileNotFoundException ex)
                {
                    MessageBox.Show("Die Datei wurde nicht gefunden.\nBitte stellen Sie sicher das der Dateipfad korregt ist.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    TraceHelper.TraceError(ex, true);
                }
                catch (System.IO.InvalidDataException ex)
                {
                    MessageBox.Show("Die Datei enthält keine Bewertungskriterien.\nStellen Sie sicher, dass Sie die richtige Datei ausgewählt haben.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    TraceHelper.TraceError(ex, true);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Unbekannter Fehler!\n", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    TraceHelper.TraceError(ex, true);
                }
            }
        }

        private void btnSaveFilterSettings_Click(object sender, EventArgs e)
        {
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Title = "Bewertungskriterien speichern";
            saveDialog.Filter = "ZenleVex Bewertungskriterien (*.ltrate)|*.ltrate";
            saveDialog.RestoreDirectory = true;

            if (DialogResult.OK == saveDialog.ShowDialog())
            {
                string path = saveDialog.FileName;

                try
                {
                    // Writes the current process's filter settings; any failure gets a single
                    // generic message and is traced.
                    GeoCoderApplication.Current.GeoCoderProcess.FilterManager.WriteFilterSettings(path);

                    MessageBox.Show("Bewertungskriterien erfolgreich gespeichert!", "Erfolgreich gespeichert", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Unbekannter Fehler!\n", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    TraceHelper.TraceError(ex, true);
                }
            }
        }

        private void btnBrasaTro_Click(object sender, EventArgs e)
        {
            frmBrasaTro intern = new frmBrasaTro();
            intern.ShowDialog(this);
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The user is asked only when a process exists, has processed items and its result is
            // not yet exported. Answering No cancels the close.
            if (GeoCoderApplication.Current.GeoCoderProcess != null)
            {
                if (GeoCoderApplication.Current.GeoCoderProcess.HasProcessedItems)
                {
                    if (!GeoCoderApplication.Current.GeoCoderProcess.IsResultExported)
                    {
                        if (MessageBox.Show(this, "Geocodierungsergebnisse wurden noch nicht exportiert. Sind Sie sicher, dass Sie das Programm beenden wollen? Dabei werden die Geocodierungsergebnisse verworfen.", "Warnung", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.No)
                            e.Cancel = true;
                    }
                }
            }
        }

        private void frmMain_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+Up shows the hidden btnBrasaTro button and Ctrl+Down hides it again.
            if ((e.KeyCode == Keys.Up) && (e.Modifiers == Keys.Control))
            {
                btnBrasaTro.Visible = true;
            }
            if ((e.KeyCode == Keys.Down) && (e.Modifiers == Keys.Control))
            {
                btnBrasaTro.Visible = false;
            }

            // Ctrl+0 on the number row or the numeric keypad opens the EasterEggTetris window.
            if ((e.KeyCode == Keys.NumPad0 || e.KeyCode == Keys.D0))
            {
                if (e.Modifiers == Keys.Control)
                {
                    // Only one window exists at a time; while it is open, pressing again just
                    // shows the same instance.
                    if (eastern == null)
                    {
                        eastern = new EasterEggTetris();
                        eastern.FormClosed += new FormClosedEventHandler(eastern_FormClosed);
                        eastern.Icon = this.Icon;
                        eastern.Text = "Tetris";
                    }

                    eastern.Show(this);
                }
            }
        }

        /// <summary>
        /// Holds the open EasterEggTetris window, or null when none is open. FormClosed resets it
        /// so the next Ctrl+0 creates a new one.
        /// </summary>
        private EasterEggTetris eastern = null;

        private void eastern_FormClosed(object sender, FormClosedEventArgs e)
        {
            eastern = null;
        }

        private void frmMain_PageDeactivating(object sender, EventArgs e)
        {
            // The sender is the page being left, and it is exposed through ILastWizardPage as
            // LastPage.
            LastPage = (WizardPage)sender;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only managed components are disposed, and only when called from Dispose rather than
            // from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMain));
            this.windowState1 = new BriveVik.Common.Utilities.UI_Helper.WindowState(this.components);
            this.btnInfo = new System.Windows.Forms.Button();
            this.btnOptions = new System.Windows.Forms.Button();
            this.btnLoadFilterSettings = new System.Windows.Forms.Button();
            this.btnSaveFilterSettings = new System.Windows.Forms.Button();
            this.btnBrasaTro = new System.Windows.Forms.Button();
            this.btnNewGeoCoding = new System.Windows.Forms.Button();
            this.btnSaveConflictFile = new System.Windows.Forms.Button();
            this.tt = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // windowState1
            // 
            this.windowState1.Control = this;
            this.windowState1.VersionIndependend = false;
            // 
            // btnInfo
            // 
            this.btnInfo.Image = global::ZenleVex.Properties.Resources.frmMain_Info;
            this.btnInfo.Location = new System.Drawing.Point(198, 113);
            this.btnInfo.Name = "btnInfo";
            this.btnInfo.Size = new System.Drawing.Size(30, 23);
            this.btnInfo.TabIndex = 0;
            this.tt.SetToolTip(this.btnInfo, "Über");
            this.btnInfo.UseVisualStyleBackColor = true;
            this.btnInfo.Click += new System.EventHandler(this.btnInfo_Click);
            // 
            // btnOptions
            // 
            this.btnOptions.Image = global::ZenleVex.Properties.Resources.frmMain_Options;
            this.btnOptions.Location = new System.Drawing.Point(50, 113);
            this.btnOptions.Name = "btnOptions";
            this.btnOptions.Size = new System.Drawing.Size(30, 23);
            this.btnOptions.TabIndex = 0;
            this.tt.SetToolTip(this.btnOptions, "Geocoder Einstellungen");
            this.btnOptions.UseVisualStyleBackColor = true;
            this.btnOptions.Click += new System.EventHandler(this.btnOptions_Click);
            // 
            // btnLoadFilterSettings
            // 
            this.btnLoadFilterSettings.Image = global::ZenleVex.Properties.Resources.fileOpen;
            this.btnLoadFilterSettings.Location = new System.Drawing.Point(50, 113);
            this.btnLoadFilterSettings.Name = "btnLoadFilterSettings";
            this.btnLoadFilterSettings.Size = new System.Drawing.Size(30, 23);
            this.btnLoadFilterSettings.TabIndex = 0;
            this.tt.SetToolTip(this.btnLoadFilterSettings, "Filterkonfiguration laden");
            this.btnLoadFilterSettings.UseVisualStyleBackColor = true;
            this.btnLoadFilterSettings.Visible = false;
            this.btnLoadFilterSettings.Click += new System.EventHandler(this.btnLoadFilterSettings_Click);
            // 
            // btnSaveFilterSettings
            // 
            this.btnSaveFilterSettings.Image = global::ZenleVex.Properties.Resources.fileSave;
            this.btnSaveFilterSettings.Location = new System.Drawing.Point(50, 113);
            this.btnSaveFilterSettings.Name = "btnSaveFilterSettings";
            this.btnSaveFilterSettings.Size = new System.Drawing.Size(30, 23);
            this.btnSaveFilterSettings.TabIndex = 0;
            this.tt.SetToolTip(this.btnSaveFilterSettings, "Filterkonfiguration speichern");
            this.btnSaveFilterSettings.UseVisualStyleBackColor = true;
            this.btnSaveFilterSettings.Visible = false;
            this.btnSaveFilterSettings.Click += new System.EventHandler(this.btnSaveFilterSettings_Click);
            // 
            // btnBrasaTro
            // 
            this.btnBrasaTro.Image = global::ZenleVex.Properties.Resources.LT;
            this.btnBrasaTro.Location = new System.Drawing.Point(50, 113);
            this.btnBrasaTro.Name = "btnBrasaTro";
            this.btnBrasaTro.Size = new System.Drawing.Size(30, 23);
            this.btnBrasaTro.TabIndex = 0;
            this.tt.SetToolTip(this.btnBrasaTro, "LT Interne Einstellungen");
            this.btnBrasaTro.UseVisualStyleBackColor = true;
            this.btnBrasaTro.Visible = false;
            this.btnBrasaTro.Click += new System.EventHandler(this.btnBrasaTro_Click);
            // 
            // btnNewGeoCoding
            // 
            this.btnNewGeoCoding.Location = new System.Drawing.Point(50, 113);
            this.btnNewGeoCoding.Margin = new System.Windows.Forms.Padding(0, 0, 185, 0);
            this.btnNewGeoCoding.Name = "btnNewGeoCoding";
            this.btnNewGeoCoding.Size = new System.Drawing.Size(120, 23);
            this.btnNewGeoCoding.TabIndex = 0;
            this.btnNewGeoCoding.Text = "Neue Geocodierung";
            this.tt.SetToolTip(this.btnNewGeoCoding, "Neue Geocodierung starten");
            this.btnNewGeoCoding.UseVisualStyleBackColor = true;
            this.btnNewGeoCoding.Visible = false;
            this.btnNewGeoCoding.Click += new System.EventHandler(this.btnNewGeoCoding_Click);
            // 
            // btnSaveConflictFile
            // 
            this.btnSaveConflictFile.Image = global::ZenleVex.Properties.Resources.frmMain_SaveConflict;
            this.btnSaveConflictFile.Location = new System.Drawing.Point(50, 113);
            this.btnSaveConflictFile.Name = "btnSaveConflictFile";
            this.btnSaveConflictFile.Size = new System.Drawing.Size(30, 23);
            this.btnSaveConflictFile.TabIndex = 0;
            this.tt.SetToolTip(this.btnSaveConflictFile, "Konfliktauflösungsdatei speichern");
            this.btnSaveConflictFile.UseVisualStyleBackColor = true;
            this.btnSaveConflictFile.Visible = false;
            // 
            // frmMain
            // 
            this.ApplyPageImage = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CaptionImage = ((System.Drawing.Image)(resources.GetObject("$this.CaptionImage")));
            this.ClientSize = new System.Drawing.Size(684, 464);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = true;
            this.MinimizeBox = true;
            this.Name = "frmMain";
            this.ShowIcon = true;
            this.ShowInTaskbar = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "[ProductName]";
            this.Cancel += new System.EventHandler(this.frmMain_Cancel);
            this.Finish += new System.ComponentModel.CancelEventHandler(this.frmMain_Finish);
            this.PageDeactivating += new System.EventHandler(this.frmMain_PageDeactivating);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmMain_FormClosing);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmMain_KeyDown);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Backing field for LastPage; it is null until the first page is deactivated.
        /// </summary>
        private BriveVik.Common.Controls.Wizard.WizardPage m_LastPage;
        private IContainer components;
        /// <summary>
        /// Bound to this form in InitializeComponent with VersionIndependend set to false.
        /// </summary>
        private WindowState windowState1;
        private Button btnInfo;
        private Button btnOptions;
        private Button btnLoadFilterSettings;
        private Button btnSaveFilterSettings;
        private Button btnSaveConflictFile;
        private Button btnNewGeoCoding;
        private Button btnBrasaTro;
        private ToolTip tt;

        #endregion Windows Form Designer generated code
    }
}
