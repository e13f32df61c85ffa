/*
 * Works on the ambiguous items of the running geocoding process, taken from
 * GeoCoderApplication.Current, which all handlers here share. Activation checks that a geocoder is
 * available, refreshes the counters and shows the item at m_currentIndex with its candidate rows.
 * Every change of row selection is written at once into flags on the item and its results, so
 * these flags, not the list, hold the user's choices. The wizard's Next and the shared save button
 * both count the flagged items, ask for confirmation, and call ResolveConflicts. Saving then
 * serializes the application state to a chosen .ltconflict file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.GeoCoder.Common;
using BriveVik.GeoCoder.Engine;

namespace ZenleVex.Pages
{
    /// <summary>
    /// Wizard page that steps through the ambiguous geocoding items one at a time, lets the user
    /// mark one candidate per item, and collapses marked items to that single result when moving on
    /// or saving a conflict file.
    /// </summary>
    public class Page07_ConflictResolution : WizardPage
    {
        /// <summary>
        /// Item whose candidates are on screen; SaveSelection finds it again by looking it up in
        /// the ambiguous list.
        /// </summary>
        private GeoCoderItem m_current = null;
        /// <summary>
        /// Position of the shown item in the ambiguous list. Activation does not reset it, so a
        /// return to this page opens on the item last shown.
        /// </summary>
        private int m_currentIndex = 0;

        private Dictionary<string, int> m_ResolutionList = null;

        /// <summary>
        /// Container that owns the tooltip, so Dispose can release it.
        /// </summary>
        private IContainer components = null;
        private GroupBox groupBox1;
        private Panel panel1;
        private Label label5;
        private Label lblCountForConflicts;
        private Label label2;
        private Label label4;
        private Label label1;
        private Label lblCountExact;
        private Label label3;
        private Label lblCountAmbig;
        private Label lblCountAll;
        private Label lblCountError;
        private GroupBox groupBox2;
        private Button btnNext;
        private ListView lvConflicts;
        private Label label6;
        private Label label7;
        private Label label8;
        private Label lblSearchedZipCity;
        private Label label10;
        private Label lblSearchedProvince;
        private Label lblSearchedStreet;
        private Label lblSearchedCountry;
        private Button btnBack;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;
        private ColumnHeader columnHeader7;
        private ColumnHeader columnHeader9;
        private ColumnHeader columnHeader10;
        private Label lblConflictID;
        private Label label9;
        private Label label13;
        private Label lblCountNotSelected;
        private Label label12;
        private Label lblCountSelected;
        private Label lbl12;
        private Label lblCountResolution;
        private ToolTip tt;
        private Button btnClearSelection;

        /// <summary>
        /// InitializeComponent builds the controls and wires the page's wizard events and button
        /// and list handlers.
        /// </summary>
        public Page07_ConflictResolution()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs each time the wizard shows this page. It either disables the page when no geocoder
        /// is available or enables it and fills counters and the first display.
        /// </summary>
        private void Page_ConflictResolution_PageActivating(object sender, EventArgs e)
        {
            // The caption image and the save button belong to the wizard frame, so each page sets
            // them on activation.
            this.ParentWizard.CaptionImage = Properties.Resources.Page7_CaptionImage;
            ParentWizard.PanelBottom.Controls["btnSaveConflictFile"].Visible = true;
            // Paired with the removal in PageDeactivating so each visit adds exactly one handler.
            // Without the removal, one save click would run the save flow once for each earlier
            // visit. The removal works because delegates for the same target and method compare
            // equal.
            ParentWizard.PanelBottom.Controls["btnSaveConflictFile"].Click += new EventHandler(btnSaveConflictFile_Click);

            // Called with false; an empty or null provider name means no geocoder can be used.
            string geoProvider = GeoCoderApplication.Current.GeoCoderManager.GetCurrentGeoCoder(false);
            // With no usable geocoder, the page is disabled and every display is reset to zero or
            // "-". The method returns before any process data is read.
            if (string.IsNullOrEmpty(geoProvider))
            {
                CanNext = false;
                lvConflicts.Items.Clear();
                lvConflicts.Enabled = false;
                btnBack.Enabled = false;
                btnNext.Enabled = false;
                ParentWizard.PanelBottom.Controls["btnSaveConflictFile"].Enabled = false;
                btnClearSelection.Enabled = false;

                // Sets every counter to zero so no figures from a previous process stay visible.
                lblCountAll.Text = "0";
                lblCountAmbig.Text = "0";
                lblCountError.Text = "0";
                lblCountExact.Text = "0";
                lblCountForConflicts.Text = "0";
                lblCountNotSelected.Text = "0";
                lblCountResolution.Text = "0";
                lblCountSelected.Text = "0";

                lblSearchedCountry.Text = "- (-)";
                lblSearchedProvince.Text = "-";
                lblSearchedStreet.Text = "-";
                lblSearchedZipCity.Text = "-";

                lblConflictID.Text = "-";

                // The error goes both to the trace log and to a message box. The box text also
                // points at a loaded conflict file as a possible cause.
                TraceHelper.TraceError("Fehler: Beim laden der Konfigurationsdatei ist ein Fehler aufgetreten! (NoGeoCoderSelected)");
                MessageBox.Show("Es wurde ein nicht verfügbarer oder kein GeoCoder ausgewählt.\nStellen Sie sicher das der zu verwendene GeoCoder vorhanden ist.\nWenn Sie eine Konfliktauflösungsdatei geladen haben, ist diese Datei vermutlich defekt.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            GeoCoderApplication.Current.GeoCoderManager.GetGeoProvider(geoProvider);
            // Re-enables everything, since a failed earlier activation may have left the controls
            // and the save button disabled.
            CanNext = true;
            lvConflicts.Enabled = true;
            btnBack.Enabled = true;
            btnNext.Enabled = true;
            ParentWizard.PanelBottom.Controls["btnSaveConflictFile"].Enabled = true;
            btnClearSelection.Enabled = true;

            //List für Auswertung späterer Datensätze anlegen
            m_ResolutionList = new Dictionary<string, int>();
            // These two counters are hidden in the designer layout; they are only reset here.
            lblCountSelected.Text = "0";
            lblCountNotSelected.Text = "0";

            // Counters come from the process statistic and the list from the ambiguous items, so
            // the two calls do not depend on each other.
            UpdateStatistic();
            SetConflictResults();
        }

        /// <summary>
        /// Redraws the page for the item at m_currentIndex: navigation state, searched address, and
        /// one row per candidate. Called on activation, after Back or Next, and when a save is
        /// declined.
        /// </summary>
        private void SetConflictResults()
        {
            // Drops the rows of the previously shown item before anything else is decided.
            lvConflicts.Items.Clear();

            // With no ambiguous items, the page shows placeholders and disables navigation and
            // saving. Indexing into the empty list below would otherwise fail.
            if (GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetAmbiguousItems().Count == 0)
            {
                lblConflictID.Text = "-";
                lblSearchedStreet.Text = "-";
                lblSearchedZipCity.Text = "-";
                lblSearchedProvince.Text = "-";
                lblSearchedCountry.Text = "- (-)";

                btnNext.Enabled = false;
                ParentWizard.PanelBottom.Controls["btnSaveConflictFile"].Enabled = false;
                btnClearSelection.Enabled = false;
                btnBack.Enabled = false;
                return;
            }

            // The index must stay within 0..Count-1. Example with 3 items: index 0 enables only
            // Next, 1 enables both, 2 enables only Back. A single item disables both.
            if ((m_currentIndex > 0) &&
                (GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetAmbiguousItems().Count > 1) &&
                (m_currentIndex < GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetAmbiguousItems().Count - 1))
            {
                btnBack.Enabled = true;
                btnNext.Enabled = true;
            }
            else if (GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetAmbiguousItems().Count == 1)
            {
                btnBack.Enabled = false;
                btnNext.Enabled = false;
            }
            else if (m_currentIndex == 0)
            {
                btnBack.Enabled = false;
                btnNext.Enabled = true;
            }
            else if (m_currentIndex == GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetAmbiguousItems().Count - 1)
            {
                btnBack.Enabled = true;
                btnNext.Enabled = false;
            }          
            
            // m_current is what SaveSelection uses to find the item, so it must be set before the
            // list below raises selection events.
            m_current = GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetAmbiguousItems()[m_currentIndex];

            // Each empty field shows as "-". ZIP and city are joined with a space, so an address
            // with neither shows "- -".
            string city = (string.IsNullOrEmpty(m_current.Address.City.Name)) ? "-" : m_current.Address.City.Name;
            string zip = (string.IsNullOrEmpty(m_current.Address.ZIP)) ? "-" : m_current.Address.ZIP;
            string country = (string.IsNullOrEmpty(m_current.Address.CountryName)) ? "-" : m_current.Address.CountryName;
            string countryIso = (string.IsNullOrEmpty(m_current.Address.CountryISO.ToString())) ? "-" : m_current.Address.CountryISO.ToString();

            // Shown 1-based; the first conflict displays as 1.
            lblConflictID.Text = (GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetAmbiguousItems().IndexOf(m_current) + 1).ToString();
            lblSearchedStreet.Text = (string.IsNullOrEmpty(m_current.Address.Street.Name)) ? "-" : m_current.Address.Street.Name;
            lblSearchedZipCity.Text = zip + " " + city;
            lblSearchedProvince.Text = (string.IsNullOrEmpty(m_current.Address.Province)) ? "-" : m_current.Address.Province;
            lblSearchedCountry.Text = country + " (" + countryIso + ")";

            // Rows follow the order of Results, so row n stands for Results[n-1].
            for (int i = 0; i < m_current.Results.Count; i++)
            {
                ListViewItem lvi = new ListViewItem();
                // Position plus one, which SaveSelection turns back into an index into Results.
                // Changing this text breaks that mapping.
                lvi.Text = (i + 1).ToString();
                // Subitem order must match the column order set in InitializeComponent: street,
                // ZIP, city, province, country, latitude, longitude.
                lvi.SubItems.Add(m_current.Results[i].Address.Street.Name);
                lvi.SubItems.Add(m_current.Results[i].Address.ZIP);
                lvi.SubItems.Add(m_current.Results[i].Address.City.Name);
                lvi.SubItems.Add(m_current.Results[i].Address.Province);
                lvi.SubItems.Add(m_current.Results[i].Address.CountryName);
                lvi.SubItems.Add(m_current.Results[i].Latitude.ToString());
                lvi.SubItems.Add(m_current.Results[i].Longitude.ToString());
                // Restores an earlier choice when the user revisits an item.
                if (m_current.Results[i].IsSelectedForResolution)
                {
                    lvi.Selected = true;
                }

                lvConflicts.Items.Add(lvi);
                lvConflicts.Focus();
            }
        }

        /// <summary>
        /// Wizard Next handler. Setting Cancel keeps the wizard on this page. The dialog's default
        /// button is No, so pressing Enter declines.
        /// </summary>
        private void Page_ConflictResolution_NextPressed(object sender, CancelEventArgs e)
        {
            //Prüfen ob bereits ein Datensatz ausgewählt wurde
            int CountSelected = 0;
            // Counts items that were visited and still have a marked candidate; only then is
            // confirmation asked before resolving.
            foreach (GeoCoderItem item in GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetAmbiguousItems())
            {
                // Only items the user has visited through the list count, and of those only items
                // with at least one marked candidate.
                if (item.IsProcessedByResolution)
                {
                    if (item.Results.Where(ir =>
                    {
                        return ir.IsSelectedForResolution;
                    }).Count() > 0)
                    {
                        CountSelected++;
                    }
                }
            }

            if (CountSelected > 0)
            {
                string MessageString = "Alle selektierten Datensätze werden nun aufgelöst.\nMöchten Sie fortfahren?";

                if (DialogResult.No == MessageBox.Show(MessageString, "Speichern", MessageBoxButtons.YesNo, MessageBoxIcon.Information, MessageBoxDefaultButton.Button2))
                {
                    e.Cancel = true;
                    return;
                }
            }

            // With no marked item ResolveConflicts makes no change, so calling it without
            // confirmation does nothing.
            ResolveConflicts();
            // Refreshes the counters after ResolveConflicts has shifted counts from ambiguous to
            // resolved.
            UpdateStatistic();
        }

        private void Page_ConflictResolution_BackPressed(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Handler for the wizard's shared save button while this page is active. It confirms, asks
        /// for a path, resolves marked items, then writes the file.
        /// </summary>
        private void btnSaveConflictFile_Click(object sender, EventArgs e)
        {
            // Same count as in NextPressed; it decides whether to confirm and whether to resolve
            // before writing the file.
            int CountSelected = 0;
            foreach (GeoCoderItem item in GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetAmbiguousItems())
            {
                if (item.IsProcessedByResolution)
                {
                    if (item.Results.Where(ir =>
                    {
                        return ir.IsSelectedForResolution;
                    }).Count() > 0)
                    {
                        CountSelected++;
                    }
                }
            }

            if (CountSelected > 0)
            {
                string MessageString = "Alle selektierten Datensätze werden nun aufgelöst.\nMöchten Sie fortfahren?";

                if (DialogResult.No == MessageBox.Show(MessageString, 
                                                       "Speichern",
                                                       MessageBoxButtons.YesNo, 
                                                       MessageBoxIcon.Information, 
                                                       MessageBoxDefaultButton.Button2))
                {
                    // On "No" the list is redrawn from the stored flags and nothing is written.
                    SetConflictResults();
                    return;
                }
            }

            SaveFileDialog dlg = new SaveFileDialog();
            // AddExtension appends .ltconflict when the typed name has no extension.
            dlg.Filter = "Manuelle Konfliktauflösung (*.ltconflict)|*.ltconflict";
            // Puts the process's current directory back after the dialog closes.
            dlg.RestoreDirectory = true;
            dlg.Title = "Speichern";
            dlg.AddExtension = true;
            // The dialog does not ask for confirmation when an existing file name is chosen.
            dlg.OverwritePrompt = false;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Resolving happens only after a file name is confirmed, so cancelling the dialog
                // leaves every item unresolved.
                if (CountSelected > 0)
                {
                    ResolveConflicts();
                }

                try
                {
                    // Runs after ResolveConflicts, so resolved items already hold their single
                    // result when the state is written.
                    GeoCoderApplication.Current.SerializeGeoCoderConflictFile(dlg.FileName);
                    TraceHelper.TraceInformation("Info: Konfliktdatei erfolgreich gespeichert; Pfad: " + dlg.FileName);
                    MessageBox.Show("Datei wurde erfolgreich unter folgendem Pfad" + "\n" + dlg.FileName + " gespeichert", "Information",
                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (System.IO.IOException ex)
                {
                    // IOException is caught before the general Exception, so a file in use gets
                    // its own message. Any other failure shows the exception's own text.
                    TraceHelper.DisplayError(this, ex, "Die Datei wird in einem anderem Prozess verwendet!");
                }
                catch (Exception ex)
                {
                    TraceHelper.DisplayError(this, ex, ex.Message);
                }
            }
        }

        /// <summary>
        /// Enabled only when the shown item is not the last, which keeps the increased index within
        /// the list.
        /// </summary>
        private void btnNext_Click(object sender, EventArgs e)
        {
            // The choice is stored against m_current, so it must be saved before the index moves
            // on.
            SaveSelection();
            m_currentIndex++;

            SetConflictResults();
        }

        /// <summary>
        /// For each ambiguous item that was visited and has a marked candidate, keeps only the
        /// first marked result and flags the item as resolved. Items with no mark are left
        /// unchanged.
        /// </summary>
        private void ResolveConflicts()
        {
            //Ambiguous Item
            foreach (GeoCoderItem item in GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetAmbiguousItems())
            {
                //Prüfen in sollte der Datensatz aufgelöst werden
                if (item.IsProcessedByResolution)
                {
                    //Prüfen wieviell Datensätze ausgewählt wurde.
                    IEnumerable<BriveVik.GeoCoder.Common.Result.Result> query = item.Results.Where(r =>
                    {
                        return r.IsSelectedForResolution;
                    });

                    // Items visited but with no mark stay as they are, with all their candidates.
                    if (query.Count() > 0)
                    {
                        // The query is lazy, so the chosen result must be taken before Results is
                        // cleared. Evaluating it after Clear would find nothing.
                        BriveVik.GeoCoder.Common.Result.Result result = query.ElementAt(0);

                        // The item keeps exactly one result, the first marked one, so later steps
                        // treat it like an unambiguous match.
                        item.Results.Clear();
                        item.IsResultByConflictResolution = true;
                        item.Results.Add(result);

                        // Each resolved item moves one count from ambiguous to resolved. Example:
                        // 5 ambiguous and 0 resolved become 4 and 1, so the total stays the same.
                        GeoCoderApplication.Current.GeoCoderProcess.Statistic.ConflictResolutiuonResults++;
                        GeoCoderApplication.Current.GeoCoderProcess.Statistic.AmbiguousResults--;

                        TraceHelper.TraceInformation("Info: Konfliktauflösung durchgeführt! " +
                            "Key => " + item.Address.Key + "; " +
                            "Adresse => " + item.Address.Street + " " + item.Address.ZIP + " " + item.Address.City.Name + ", " + item.Address.CountryName);
                    }
                }
            }

            return;
        }

        /// <summary>
        /// Also fires for changes made in code, such as the deselection in btnClearSelection_Click.
        /// </summary>
        private void lvConflicts_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Runs on every selection change, so the stored flags always follow the list. When a
            // change passes through an empty selection, the reset branch clears the old mark
            // before the new row is flagged.
            SaveSelection();
        }

        /// <summary>
        /// Writes the list selection back into the flags of m_current's results. A selected row
        /// marks its candidate; no selection unmarks all of them.
        /// </summary>
        private void SaveSelection()
        {
            if (lvConflicts.SelectedItems.Count > 0)
            {
                // Example: a selected row with text "3" gives index 2, the third entry of Results.
                int index = Convert.ToInt32(lvConflicts.SelectedItems[0].Text) - 1;
                // The row text is the 1-based position written by SetConflictResults, so
                // subtracting one gives the index into Results. Because MultiSelect is off, only
                // the first selected row counts.
                GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetAmbiguousItems()[GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetAmbiguousItems().IndexOf(m_current)].Results[index].IsSelectedForResolution = true;
                GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetAmbiguousItems()[GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetAmbiguousItems().IndexOf(m_current)].IsProcessedByResolution = true;
            }
            else
            {
                // With nothing selected, every candidate of the current item is unmarked, but the
                // item stays flagged as processed. ResolveConflicts then finds no marked result
                // and leaves the item ambiguous.
                for (int i = 0; i < GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetAmbiguousItems()[GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetAmbiguousItems().IndexOf(m_current)].Results.Count; i++)
                {
                    GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetAmbiguousItems()[GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetAmbiguousItems().IndexOf(m_current)].Results[i].IsSelectedForResolution = false;
                    GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetAmbiguousItems()[GeoCoderApplication.Current.GeoCoderProcess.ProcessList.GetAmbiguousItems().IndexOf(m_current)].IsProcessedByResolution = true;
                }
            }
        }

        /// <summary>
        /// Copies the process statistic into the counter labels; the resolved count label is hidden
        /// in the layout.
        /// </summary>
        private void UpdateStatistic()
        {
            // AddressProcessed is the total of processed addresses, shown beside the good,
            // ambiguous and error counts.
            lblCountAll.Text = GeoCoderApplication.Current.GeoCoderProcess.Statistic.AddressProcessed.ToString();
            lblCountAmbig.Text = GeoCoderApplication.Current.GeoCoderProcess.Statistic.AmbiguousResults.ToString();
            lblCountError.Text = GeoCoderApplication.Current.GeoCoderProcess.Statistic.ErrorResults.ToString();
            lblCountExact.Text = GeoCoderApplication.Current.GeoCoderProcess.Statistic.GoodResults.ToString();
            // Shows the same ambiguous count as lblCountAmbig; the statistic tracks items still
            // awaiting resolution.
            lblCountForConflicts.Text = GeoCoderApplication.Current.GeoCoderProcess.Statistic.AmbiguousResults.ToString();
            lblCountResolution.Text = GeoCoderApplication.Current.GeoCoderProcess.Statistic.ConflictResolutiuonResults.ToString();
        }

        /// <summary>
        /// Enabled only when the index is above zero, so the decreased index stays within the list.
        /// </summary>
        private void btnBack_Click(object sender, EventArgs e)
        {
            // No explicit save is needed here because SelectedIndexChanged has already stored the
            // selection.
            m_currentIndex--;

            SetConflictResults();
        }

        /// <summary>
        /// Runs when the wizard leaves this page.
        /// </summary>
        private void Page07_ConflictResolution_PageDeactivating(object sender, EventArgs e)
        {
            // Hides and unhooks the shared save button so other pages do not run this page's save
            // flow.
            ParentWizard.PanelBottom.Controls["btnSaveConflictFile"].Click -= new EventHandler(btnSaveConflictFile_Click);
            ParentWizard.PanelBottom.Controls["btnSaveConflictFile"].Visible = false;
        }

        /// <summary>
        /// Removes the current row selection. With MultiSelect off, at most one row can be
        /// selected, so index 0 is that row.
        /// </summary>
        private void btnClearSelection_Click(object sender, EventArgs e)
        {
            if (lvConflicts.SelectedItems.Count > 0)
            {
                // Clearing the selection raises SelectedIndexChanged, which unmarks every
                // candidate of the current item through SaveSelection.
                lvConflicts.Items[lvConflicts.SelectedIndices[0]].Selected = false;
            }
        }

        /// <summary>
        /// Releases the components container and with it the tooltip, then the base page.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds and places all controls. It sets the list to details view with single, full-row
        /// selection, defines its eight columns, and attaches the wizard events PageActivating,
        /// PageDeactivating, NextPressed and BackPressed.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Page07_ConflictResolution));
            this.groupBox1 = new GroupBox();
            this.panel1 = new Panel();
            this.label13 = new Label();
            this.lblCountNotSelected = new Label();
            this.label12 = new Label();
            this.lblCountSelected = new Label();
            this.lbl12 = new Label();
            this.lblCountResolution = new Label();
            this.label5 = new Label();
            this.lblCountForConflicts = new Label();
            this.label2 = new Label();
            this.label4 = new Label();
            this.label1 = new Label();
            this.lblCountExact = new Label();
            this.label3 = new Label();
            this.lblCountAmbig = new Label();
            this.lblCountAll = new Label();
            this.lblCountError = new Label();
            this.groupBox2 = new GroupBox();
            this.lblConflictID = new Label();
            this.label9 = new Label();
            this.btnClearSelection = new Button();
            this.btnBack = new Button();
            this.label6 = new Label();
            this.label7 = new Label();
            this.label8 = new Label();
            this.lblSearchedZipCity = new Label();
            this.label10 = new Label();
            this.lblSearchedProvince = new Label();
            this.lblSearchedStreet = new Label();
            this.lblSearchedCountry = new Label();
            this.btnNext = new Button();
            this.lvConflicts = new ListView();
            this.columnHeader1 = new ColumnHeader();
            this.columnHeader2 = new ColumnHeader();
            this.columnHeader3 = new ColumnHeader();
            this.columnHeader4 = new ColumnHeader();
            this.columnHeader5 = new ColumnHeader();
            this.columnHeader7 = new ColumnHeader();
            this.columnHeader9 = new ColumnHeader();
            this.columnHeader10 = new ColumnHeader();
            this.tt = new ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Location = new Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(635, 128);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.label13);
            this.panel1.Controls.Add(this.lblCountNotSelected);
            this.panel1.Controls.Add(this.label12);
            this.panel1.Controls.Add(this.lblCountSelected);
            this.panel1.Controls.Add(this.lbl12);
            this.panel1.Controls.Add(this.lblCountResolution);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.lblCountForConflicts);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.lblCountExact);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.lblCountAmbig);
            this.panel1.Controls.Add(this.lblCountAll);
            this.panel1.Controls.Add(this.lblCountError);
            this.panel1.Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.panel1.Location = new Point(93, 19);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(425, 99);
            this.panel1.TabIndex = 1;
            // 
            // label13
            // 
            this.label13.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.label13.AutoSize = true;
            this.label13.Enabled = false;
            this.label13.Location = new Point(214, 53);
            this.label13.Name = "label13";
            this.label13.Size = new Size(131, 13);
            this.label13.TabIndex = 4;
            this.label13.Text = "Adressen nicht markiert:";
            this.label13.TextAlign = ContentAlignment.MiddleRight;
            this.label13.Visible = false;
            // 
            // lblCountNotSelected
            // 
            this.lblCountNotSelected.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblCountNotSelected.AutoSize = true;
            this.lblCountNotSelected.Enabled = false;
            this.lblCountNotSelected.Location = new Point(391, 53);
            this.lblCountNotSelected.Name = "lblCountNotSelected";
            this.lblCountNotSelected.Size = new Size(13, 13);
            this.lblCountNotSelected.TabIndex = 3;
            this.lblCountNotSelected.Text = "0";
            this.lblCountNotSelected.Visible = false;
            // 
            // label12
            // 
            this.label12.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.label12.AutoSize = true;
            this.label12.Enabled = false;
            this.label12.Location = new Point(214, 37);
            this.label12.Name = "label12";
            this.label12.Size = new Size(102, 13);
            this.label12.TabIndex = 4;
            this.label12.Text = "Adressen markiert:";
            this.label12.TextAlign = ContentAlignment.MiddleRight;
            this.label12.Visible = false;
            // 
            // lblCountSelected
            // 
            this.lblCountSelected.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblCountSelected.AutoSize = true;
            this.lblCountSelected.Enabled = false;
            this.lblCountSelected.Location = new Point(391, 37);
            this.lblCountSelected.Name = "lblCountSelected";
            this.lblCountSelected.Size = new Size(13, 13);
            this.lblCountSelected.TabIndex = 3;
            this.lblCountSelected.Text = "0";
            this.lblCountSelected.Visible = false;
            // 
            // lbl12
            // 
            this.lbl12.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lbl12.AutoSize = true;
            this.lbl12.Location = new Point(214, 75);
            this.lbl12.Name = "lbl12";
            this.lbl12.Size = new Size(105, 13);
            this.lbl12.TabIndex = 4;
            this.lbl12.Text = "Adressen augelöst:";
            this.lbl12.TextAlign = ContentAlignment.MiddleRight;
            this.lbl12.Visible = false;
            // 
            // lblCountResolution
            // 
            this.lblCountResolution.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblCountResolution.AutoSize = true;
            this.lblCountResolution.Location = new Point(391, 75);
            this.lblCountResolution.Name = "lblCountResolution";
            this.lblCountResolution.Size = new Size(13, 13);
            this.lblCountResolution.TabIndex = 3;
            this.lblCountResolution.Text = "0";
            this.lblCountResolution.Visible = false;
            // 
            // label5
            // 
            this.label5.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.label5.AutoSize = true;
            this.label5.Location = new Point(214, 14);
            this.label5.Name = "label5";
            this.label5.Size = new Size(171, 13);
            this.label5.TabIndex = 2;
            this.label5.Text = "Adressen für Konfliktauflösung:";
            this.label5.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblCountForConflicts
            // 
            this.lblCountForConflicts.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblCountForConflicts.AutoSize = true;
            this.lblCountForConflicts.Location = new Point(391, 14);
            this.lblCountForConflicts.Name = "lblCountForConflicts";
            this.lblCountForConflicts.Size = new Size(13, 13);
            this.lblCountForConflicts.TabIndex = 1;
            this.lblCountForConflicts.Text = "0";
            // 
            // label2
            // 
            this.label2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.label2.AutoSize = true;
            this.label2.Location = new Point(35, 37);
            this.label2.Name = "label2";
            this.label2.Size = new Size(116, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Eindeutige Adressen:";
            this.label2.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            this.label4.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.label4.AutoSize = true;
            this.label4.Location = new Point(5, 75);
            this.label4.Name = "label4";
            this.label4.Size = new Size(146, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Fehlerhafte Geocodierung:";
            this.label4.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.label1.AutoSize = true;
            this.label1.Location = new Point(46, 14);
            this.label1.Name = "label1";
            this.label1.Size = new Size(105, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Anzahl Datensätze:";
            this.label1.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblCountExact
            // 
            this.lblCountExact.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblCountExact.AutoSize = true;
            this.lblCountExact.Location = new Point(157, 37);
            this.lblCountExact.Name = "lblCountExact";
            this.lblCountExact.Size = new Size(13, 13);
            this.lblCountExact.TabIndex = 0;
            this.lblCountExact.Text = "0";
            // 
            // label3
            // 
            this.label3.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.label3.AutoSize = true;
            this.label3.Location = new Point(24, 53);
            this.label3.Name = "label3";
            this.label3.Size = new Size(127, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Mehrdeutige Adressen:";
            this.label3.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblCountAmbig
            // 
            this.lblCountAmbig.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblCountAmbig.AutoSize = true;
            this.lblCountAmbig.Location = new Point(157, 53);
            this.lblCountAmbig.Name = "lblCountAmbig";
            this.lblCountAmbig.Size = new Size(13, 13);
            this.lblCountAmbig.TabIndex = 0;
            this.lblCountAmbig.Text = "0";
            // 
            // lblCountAll
            // 
            this.lblCountAll.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblCountAll.AutoSize = true;
            this.lblCountAll.Location = new Point(157, 14);
            this.lblCountAll.Name = "lblCountAll";
            this.lblCountAll.Size = new Size(13, 13);
            this.lblCountAll.TabIndex = 0;
            this.lblCountAll.Text = "0";
            // 
            // lblCountError
            // 
            this.lblCountError.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblCountError.AutoSize = true;
            this.lblCountError.Location = new Point(157, 75);
            this.lblCountError.Name = "lblCountError";
            this.lblCountError.Size = new Size(13, 13);
            this.lblCountError.TabIndex = 0;
            this.lblCountError.Text = "0";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox2.Controls.Add(this.lblConflictID);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.btnClearSelection);
            this.groupBox2.Controls.Add(this.btnBack);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.lblSearchedZipCity);
            this.groupBox2.Controls.Add(this.label10);
            this.groupBox2.Controls.Add(this.lblSearchedProvince);
            this.groupBox2.Controls.Add(this.lblSearchedStreet);
            this.groupBox2.Controls.Add(this.lblSearchedCountry);
            this.groupBox2.Controls.Add(this.btnNext);
            this.groupBox2.Controls.Add(this.lvConflicts);
            this.groupBox2.Location = new Point(12, 146);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(635, 274);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            // 
            // lblConflictID
            // 
            this.lblConflictID.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblConflictID.AutoSize = true;
            this.lblConflictID.Location = new Point(128, 16);
            this.lblConflictID.Name = "lblConflictID";
            this.lblConflictID.Size = new Size(10, 13);
            this.lblConflictID.TabIndex = 13;
            this.lblConflictID.Text = "-";
            // 
            // label9
            // 
            this.label9.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.label9.AutoSize = true;
            this.label9.Location = new Point(27, 16);
            this.label9.Name = "label9";
            this.label9.Size = new Size(88, 13);
            this.label9.TabIndex = 12;
            this.label9.Text = "Adressenkonflikt:";
            this.label9.TextAlign = ContentAlignment.MiddleRight;
            // 
            // btnClearSelection
            // 
            this.btnClearSelection.Location = new Point(6, 243);
            this.btnClearSelection.Name = "btnClearSelection";
            this.btnClearSelection.Size = new Size(119, 23);
            this.btnClearSelection.TabIndex = 11;
            this.btnClearSelection.Text = "Auswahl aufheben";
            this.btnClearSelection.UseVisualStyleBackColor = true;
            this.btnClearSelection.Click += new EventHandler(this.btnClearSelection_Click);
            // 
            // btnBack
            // 
            this.btnBack.Location = new Point(473, 243);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new Size(75, 23);
            this.btnBack.TabIndex = 11;
            this.btnBack.Text = "< Zurück";
            this.tt.SetToolTip(this.btnBack, "Vorheriger Adresskonflikt");
            this.btnBack.UseVisualStyleBackColor = true;
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            // 
            // label6
            // 
            this.label6.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.label6.AutoSize = true;
            this.label6.Location = new Point(27, 52);
            this.label6.Name = "label6";
            this.label6.Size = new Size(49, 13);
            this.label6.TabIndex = 8;
            this.label6.Text = "Plz / Ort:";
            this.label6.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label7
            // 
            this.label7.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.label7.AutoSize = true;
            this.label7.Location = new Point(27, 88);
            this.label7.Name = "label7";
            this.label7.Size = new Size(34, 13);
            this.label7.TabIndex = 7;
            this.label7.Text = "Land:";
            this.label7.TextAlign = ContentAlignment.MiddleRight;
            // 
            // label8
            // 
            this.label8.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.label8.AutoSize = true;
            this.label8.Location = new Point(27, 34);
            this.label8.Name = "label8";
            this.label8.Size = new Size(45, 13);
            this.label8.TabIndex = 10;
            this.label8.Text = "Strasse:";
            this.label8.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblSearchedZipCity
            // 
            this.lblSearchedZipCity.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblSearchedZipCity.AutoSize = true;
            this.lblSearchedZipCity.Location = new Point(128, 52);
            this.lblSearchedZipCity.Name = "lblSearchedZipCity";
            this.lblSearchedZipCity.Size = new Size(10, 13);
            this.lblSearchedZipCity.TabIndex = 9;
            this.lblSearchedZipCity.Text = "-";
            // 
            // label10
            // 
            this.label10.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.label10.AutoSize = true;
            this.label10.Location = new Point(27, 70);
            this.label10.Name = "label10";
            this.label10.Size = new Size(45, 13);
            this.label10.TabIndex = 4;
            this.label10.Text = "Provinz:";
            this.label10.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblSearchedProvince
            // 
            this.lblSearchedProvince.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblSearchedProvince.AutoSize = true;
            this.lblSearchedProvince.Location = new Point(128, 70);
            this.lblSearchedProvince.Name = "lblSearchedProvince";
            this.lblSearchedProvince.Size = new Size(10, 13);
            this.lblSearchedProvince.TabIndex = 3;
            this.lblSearchedProvince.Text = "-";
            // 
            // lblSearchedStreet
            // 
            this.lblSearchedStreet.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblSearchedStreet.AutoSize = true;
            this.lblSearchedStreet.Location = new Point(128, 34);
            this.lblSearchedStreet.Name = "lblSearchedStreet";
            this.lblSearchedStreet.Size = new Size(10, 13);
            this.lblSearchedStreet.TabIndex = 6;
            this.lblSearchedStreet.Text = "-";
            // 
            // lblSearchedCountry
            // 
            this.lblSearchedCountry.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblSearchedCountry.AutoSize = true;
            this.lblSearchedCountry.Location = new Point(128, 88);
            this.lblSearchedCountry.Name = "lblSearchedCountry";
            this.lblSearchedCountry.Size = new Size(22, 13);
            this.lblSearchedCountry.TabIndex = 5;
            this.lblSearchedCountry.Text = "- (-)";
            // 
            // btnNext
            // 
            this.btnNext.Location = new Point(554, 243);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new Size(75, 23);
            this.btnNext.TabIndex = 1;
            this.btnNext.Text = "Weiter >";
            this.tt.SetToolTip(this.btnNext, "Nächter Adresskonflikt");
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new EventHandler(this.btnNext_Click);
            // 
            // lvConflicts
            // 
            this.lvConflicts.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvConflicts.Columns.AddRange(new ColumnHeader[] {
                this.columnHeader1,
                this.columnHeader2,
                this.columnHeader3,
                this.columnHeader4,
                this.columnHeader5,
                this.columnHeader7,
                this.columnHeader9,
                this.columnHeader10});
            this.lvConflicts.FullRowSelect = true;
            this.lvConflicts.GridLines = true;
            this.lvConflicts.Location = new Point(6, 112);
            this.lvConflicts.MultiSelect = false;
            this.lvConflicts.Name = "lvConflicts";
            this.lvConflicts.Size = new Size(623, 125);
            this.lvConflicts.TabIndex = 0;
            this.tt.SetToolTip(this.lvConflicts, "Für eine Adressauflösung, markieren Sie den entsprechenden Datensatz");
            this.lvConflicts.UseCompatibleStateImageBehavior = false;
            this.lvConflicts.View = View.Details;
            this.lvConflicts.SelectedIndexChanged += new EventHandler(this.lvConflicts_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "ID";
            this.columnHeader1.Width = 35;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Straße";
            this.columnHeader2.Width = 120;
            // 
            // columnHeader3
            // 
            this.columnHeader3.Text = "Plz";
            this.columnHeader3.Width = 50;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Ort";
            this.columnHeader4.Width = 100;
            // 
            // columnHeader5
            // 
            this.columnHeader5.Text = "Provinz";
            this.columnHeader5.Width = 90;
            // 
            // columnHeader7
            // 
            this.columnHeader7.Text = "Land";
            this.columnHeader7.Width = 95;
            // 
            // columnHeader9
            // 
            this.columnHeader9.Text = "Latitude";
            this.columnHeader9.Width = 100;
            // 
            // columnHeader10
            // 
            this.columnHeader10.Text = "Longitude";
            this.columnHeader10.Width = 100;
            // 
            // Page07_ConflictResolution
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Caption = "Manuelle Konfliktauflösung";
            this.CaptionImage = ((Image)(resources.GetObject("$this.CaptionImage")));
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Description = "Manuelle Konfliktauflösung von Adressen mit mehreren Ergebnissen.";
            this.Name = "Page07_ConflictResolution";
            this.ShowFinish = false;
            this.Size = new Size(660, 433);
            this.PageActivating += new EventHandler(this.Page_ConflictResolution_PageActivating);
            this.PageDeactivating += new EventHandler(this.Page07_ConflictResolution_PageDeactivating);
            this.NextPressed += new CancelEventHandler(this.Page_ConflictResolution_NextPressed);
            this.BackPressed += new CancelEventHandler(this.Page_ConflictResolution_BackPressed);
            this.groupBox1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
