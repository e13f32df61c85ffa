/*
 * Lets the user set the overall threshold percentage and the weight of each scoring filter inside
 * the wizard. On activation it takes over the wizard's bottom buttons, storing their captions and
 * showing OK/Abbrechen, and fills pNumControls with one weight panel per eligible filter plus a
 * check row showing their sum. Each weight change recomputes that sum, and OK is refused unless it
 * is exactly 100; when accepted, OK offers to save and then goes back instead of forward. A
 * settings button on a weight panel inserts that filter's first property page directly after this
 * page and navigates to it; IsFilterSettingVisible lets the next activation remove that page
 * again. Deactivation restores the stored captions and drops this page from the wizard unless the
 * wizard is moving on to a filter property page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BriveVik.GeoCoder.Filter;
using BriveVik.GeoCoder.Engine;
using BriveVik.Common.Logging;
using BriveVik.Common.Controls.Wizard;

namespace ZenleVex.Pages
{
    /// <summary>
    /// Page for Filter settings
    /// </summary>
    public partial class Page04_Filter : WizardPage
    {
        /// <summary>
        /// Gets or sets temp value for percentage value
        /// </summary>
        private double tmpMinPercentageValue;

        /// <summary>
        /// Gets or sets temp value for delete results
        /// </summary>
        private bool tmpDeleteResults;

        /// <summary>
        /// Gets or sets flag for using the temp values
        /// </summary>
        private bool tmpUseTmpValues;

        /// <summary>
        /// Wizard button state captured in Page04_Filter_PageActivating and written back by
        /// RearangeParentWizard when the page deactivates.
        /// </summary>
        private string ButtonNextText = "Weiter >";
        private string ButtonBackText = "< Zurück";
        private bool FinishButtonVisibleState = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="Page04_Filter"/> class.
        /// </summary>
        public Page04_Filter()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handles the PageActivating event of the Page04_Filter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Page04_Filter_PageActivating(object sender, EventArgs e)
        {
            // Cleared on every activation, so Page04_Filter_BackPressed restores the filters'
            // values unless OK was accepted during this visit.
            _IsNextPressed = false;
            //Enable Buttons
            this.ParentWizard.PanelBottom.Controls["btnLoadFilterSettings"].Visible = true;
            this.ParentWizard.PanelBottom.Controls["btnSaveFilterSettings"].Visible = true;
            // The handler is attached on each activation and detached in
            // Page04_Filter_PageDeactivating. Removing it with a new delegate works because
            // delegates for the same method and target compare equal.
            this.ParentWizard.PanelBottom.Controls["btnLoadFilterSettings"].Click += new EventHandler(btnLoadFilterSettings_Click);

            this.ParentWizard.CaptionImage = Properties.Resources.Page4_CaptionImage;

            //Change Page Button Captions in ParentWizard
            ButtonNextText = ParentWizard.NextButton.Text;
            ButtonBackText = ParentWizard.BackButton.Text;
            FinishButtonVisibleState = ParentWizard.FinishButton.Visible;
            // The captions are overwritten only after the previous text and Finish visibility were
            // stored above, so RearangeParentWizard restores the real captions rather than "OK".
            ParentWizard.NextButton.Text = "OK";
            //Change Page Button Captions in ParentWizard
            ParentWizard.BackButton.Text = "Abbrechen";
            ParentWizard.FinishButton.Visible = false;

            //Backups
            if (GeoCoderApplication.Current.GeoCoderProcess != null)
            {
                tmpMinPercentageValue = GeoCoderApplication.Current.GeoCoderProcess.FilterManager.MinPercentageValue;
                // Once set, this flag is never cleared, so it stays true on later activations.
                tmpUseTmpValues = true;
            }

            if (tmpUseTmpValues)
                GeoCoderApplication.Current.GeoCoderProcess.FilterManager.MinPercentageValue = tmpMinPercentageValue;

            var PercentageControlList = new List<Panel>();
            // Rows from an earlier activation are removed first, so that coming back from a filter
            // property page does not add them twice.
            pNumControls.Controls.Clear();

            foreach (var fil in GeoCoderApplication.Current.GeoCoderProcess.FilterManager.Filter)
            {
                // Filters keyed "Land" (in any letter case) and filters without property pages get
                // no weight row.
                if (string.Compare(fil.Key, "Land", StringComparison.InvariantCultureIgnoreCase) != 0)
                    if (fil.Value.PropertyPages.Count > 0)
                        PercentageControlList.Add(fil.Value.GetPercentageControl());
            }

            if (GeoCoderApplication.Current.GeoCoderProcess.FilterManager.Filter.Count > 0)
            {
                // The list is walked from last to first. The check row is created on the first
                // pass (i equals the last index), so it is added to pNumControls before any filter
                // panel. If the list is empty, the loop body never runs and no check row is
                // created.
                for (int i = PercentageControlList.Count - 1; i >= 0; --i)
                {
                    if (i == (PercentageControlList.Count - 1))
                        CreateCheckValueControl();

                    AddPanelControl(PercentageControlList[i]);
                }

                // Relies on controlValue, which CreateCheckValueControl assigned in the loop
                // above.
                SetControlValue();
                UpdateControls();
            }

            // Set by btnSetting_Click, which inserted a filter property page right after this one.
            // That page is removed here, and NextPage points to whatever now follows this page.
            if (IsFilterSettingVisible)
            {
                int currIndx = ParentWizard.Pages.IndexOf(this);
                ParentWizard.Pages.RemoveAt(currIndx + 1);
                ParentWizard.NextPage = ParentWizard.Pages[currIndx + 1];
                IsFilterSettingVisible = false;
            }
        }
        
        /// <summary>
        /// Rebuilds the weight rows from the FilterManager's current state and refreshes the
        /// threshold; no file is read here. Unlike activation, it also skips filters whose Icon is
        /// null. pNumControls is cleared only inside the loop, so when no filter qualifies the old
        /// rows stay.
        /// </summary>
        private void btnLoadFilterSettings_Click(object sender, EventArgs e)
        {
            TraceHelper.TraceInformation("Lade Filtereinstellungen!");

            UpdateControls();

            var PercentageControlList = new List<Panel>();

            foreach (var fil in GeoCoderApplication.Current.GeoCoderProcess.FilterManager.Filter)
            {
                if (string.Compare(fil.Key, "Land", StringComparison.InvariantCultureIgnoreCase) != 0)
                    if (fil.Value.PropertyPages.Count > 0)
                        if (fil.Value.Icon != null)
                            PercentageControlList.Add(fil.Value.GetPercentageControl());
            }

            if (GeoCoderApplication.Current.GeoCoderProcess.FilterManager.Filter.Count > 0)
            {
                for (int i = PercentageControlList.Count - 1; i >= 0; --i)
                {
                    if (i == (PercentageControlList.Count - 1))
                    {
                        ClearControls();
                        CreateCheckValueControl();
                    }
                    AddPanelControl(PercentageControlList[i]);
                }
                SetControlValue();
            }
            TraceHelper.TraceInformation("Filtereinstellungen erfolgreich geladen!");
           }

        /// <summary>
        /// Handles the PageDeactivating event of the Page04_Filter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void Page04_Filter_PageDeactivating(object sender, EventArgs e)
        {
            // Hides the shared load and save buttons again and detaches the click handler added on
            // activation.
            ParentWizard.PanelBottom.Controls["btnLoadFilterSettings"].Visible = false;
            ParentWizard.PanelBottom.Controls["btnSaveFilterSettings"].Visible = false;
            ParentWizard.PanelBottom.Controls["btnLoadFilterSettings"].Click -= new EventHandler(btnLoadFilterSettings_Click);

            //Change Page Button Captions in ParentWizard
            ParentWizard.NextButton.Text = "&Weiter >";
            // Only the width is reset, to 80; the height is kept. RearangeParentWizard then
            // replaces the Next caption with the stored one.
            ParentWizard.NextButton.Size = new System.Drawing.Size(80, ParentWizard.NextButton.Size.Height);

            RearangeParentWizard();

            // Property pages of every filter, "Land" included, count here. The page stays in the
            // wizard only while navigating into one of them, for example through btnSetting_Click.
            var filterPages = new List<WizardPage>();
            foreach (var fil in GeoCoderApplication.Current.GeoCoderProcess.FilterManager.Filter)
                foreach (WizardPage page in fil.Value.PropertyPages)
                    filterPages.Add(page);

            if (!filterPages.Contains(ParentWizard.NextPage))
                ParentWizard.Pages.Remove(this);
        }
        
        /// <summary>
        /// Handles the NextPressed event of the Page04_Filter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private void Page04_Filter_NextPressed(object sender, System.ComponentModel.CancelEventArgs e)
        {          
            // While a filter property page opened by btnSetting_Click is showing, the weight check
            // and saving are skipped.
            if (IsFilterSettingVisible)
                return;

            _IsNextPressed = true;

            int percSum = GetPercentageSum();

            // The weights must total exactly 100. For example, 40 + 35 + 20 = 95 logs an error,
            // shows a message and cancels, so the user stays on the page.
            if (percSum > 100 || percSum < 100)
            {
                TraceHelper.TraceError("Fehler: Kontrollwert der Gesamtbewertung ungleich 100 Prozent => Wert: " + percSum, null, true);
                MessageBox.Show("Die prozentuale Anteile aller Filter bei der\nGesamtbewertung ergeben nicht genau 100 Prozent.\nBitte korrigieren Sie diese!", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
                return;
            }
            SaveConfiguration();

            if (GeoCoderApplication.Current.ConfigurationManager.SaveConfig)
                GeoCoderApplication.Current.ConfigurationManager.SaveConfiguration();

            // The forward move is always cancelled. An accepted OK returns the wizard to the
            // previous page instead.
            e.Cancel = true;
            ParentWizard.GoBack();
        }      

        private void RearangeParentWizard()
        {
            ParentWizard.NextButton.Text = ButtonNextText;
            ParentWizard.BackButton.Text = ButtonBackText;
            ParentWizard.FinishButton.Visible = FinishButtonVisibleState;
        }

        /// <summary>
        /// Handles the BackPressed event of the Page04_Filter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private void Page04_Filter_BackPressed(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Without an accepted OK, each filter's RestoreValues is called so that edits are
            // discarded. Otherwise the changes are offered for saving.
            if (!_IsNextPressed)
            {
                foreach (var item in GeoCoderApplication.Current.GeoCoderProcess.FilterManager.Filter)                
                    item.Value.RestoreValues();
            }
            else
            {
                SaveConfiguration();
            } 
        }

        /// <summary>
        /// Prompts only when the FilterManager reports changes. "Yes" opens a save dialog for a
        /// .ltrate file, and cancelling that dialog does nothing. A failed write shows a generic
        /// error and traces the exception. "No" only writes a trace entry.
        /// </summary>
        private void SaveConfiguration()
        {
            if (GeoCoderApplication.Current.GeoCoderProcess.FilterManager.HasFilterChanges())
            {
                var dr = MessageBox.Show("Die Bewertungsparameter wurden geändert!\nSollen diese gespeichert werden?", "Änderungen speichern", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (dr == DialogResult.Yes)
                {
                    TraceHelper.TraceInformation("Bewertungseinstellungen werden gespeichert!");

                    using (SaveFileDialog saveFileDialog = new SaveFileDialog())
                    {
                        saveFileDialog.Title = "Bewertungseinstellungen speichern";
                        saveFileDialog.Filter = "ZenleVex Bewertungskriterien (*.ltrate)|*.ltrate";
                        saveFileDialog.RestoreDirectory = true;

                        if (DialogResult.OK == saveFileDialog.ShowDialog())
                        {
                            string path = saveFileDialog.FileName;
                            try
                            {
                                GeoCoderApplication.Current.GeoCoderProcess.FilterManager.WriteFilterSettings(path);
                                TraceHelper.TraceInformation("Bewertungseinstellungen erfolgreich gespeichert!");
                                MessageBox.Show("Bewertungseinstellungen erfolgreich gespeichert!", "Erfolgreich gespeichert", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Show("Unbekannter Fehler!\n" , "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                TraceHelper.TraceError(ex, true);
                            }
                        }
                    }
                }
                else
                {
                    TraceHelper.TraceInformation("Bewertungseinstellungen werden nicht gespeichert! Speichervorgang durch Benutzer abgebrochen.");
                }            
            }
        }

        /// <summary>
        /// The threshold goes straight into the FilterManager on every change; leaving through
        /// Abbrechen does not undo it here.
        /// </summary>
        private void numTotalPercent_ValueChanged(object sender, EventArgs e)
        {
            GeoCoderApplication.Current.GeoCoderProcess.FilterManager.MinPercentageValue = (double)this.numTotalPercent.Value;
        }

        /// <summary>
        /// Builds the read-only row that shows the weight total and stores it in pContainer and
        /// controlValue, replacing earlier references. Each label's Size is set after its Width, so
        /// the Size width wins: 110 for the first label, 60 for the last.
        /// </summary>
        public void CreateCheckValueControl()
        {
            pContainer = new Panel();

            pContainer.Dock = DockStyle.Top;
            pContainer.Width = 250;
            pContainer.Height = 30;

            Label label = new Label();
            label.Text = "Kontrollwert: ";
            label.Width = 90;
            label.Size = new System.Drawing.Size(110, 13);
            label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            label.Location = new System.Drawing.Point(60, 3);
            pContainer.Controls.Add(label);

            controlValue = new RichTextBox();
            controlValue.Width = 50;
            controlValue.Multiline = false;
            controlValue.ReadOnly = true;
            controlValue.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            controlValue.BorderStyle = BorderStyle.None;
            controlValue.Size = new System.Drawing.Size(50, 13);
            controlValue.Location = new System.Drawing.Point(185, 3);
            pContainer.Controls.Add(controlValue);

            label = new Label();
            label.Text = "Prozent";
            label.Width = 100;
            label.Size = new System.Drawing.Size(60, 13);
            label.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            label.Location = new System.Drawing.Point(232, 3);
            pContainer.Controls.Add(label);

            pNumControls.Controls.Add(pContainer);
        }

        /// <summary>
        /// Adds the value of the first NumericUpDown found directly inside each Panel child of
        /// pNumControls. The check row has none, so it adds 0. Values are truncated: 33.7 counts as
        /// 33, so weights of 33.7 + 33.7 + 32.6 give 98, not 100.
        /// </summary>
        public int GetPercentageSum()
        {
            int allProz = 0;
            foreach (var item in pNumControls.Controls)
            {
                if (item is Panel)
                {
                    foreach (Control c in ((Panel)item).Controls)
                    {
                        if (c is NumericUpDown)
                        {
                            NumericUpDown num = ((NumericUpDown)c);
                            allProz += (int)num.Value;
                            break;
                        }
                    }
                }
            }

            return allProz;
        }

        /// <summary>
        /// Only direct children of the panel are wired. Weight changes refresh the check row, and
        /// buttons open the filter's property page through btnSetting_Click.
        /// </summary>
        public void AddPanelControl(Panel panelControl)
        {
            foreach (Control c in panelControl.Controls)
            {
                if (c is NumericUpDown)
                    ((NumericUpDown)c).ValueChanged += new EventHandler(numericUpAndDown_ValueChanged);

                if (c is Button)
                    ((Button)c).Click += new EventHandler(btnSetting_Click);
            }

            pNumControls.Controls.Add(panelControl);
        }

        private bool _IsNextPressed = false;
        private Panel pContainer;
        private RichTextBox controlValue;
        /// <summary>
        /// Set by btnSetting_Click and cleared on the next activation once the inserted page has
        /// been removed; Page04_Filter_NextPressed reads it as well.
        /// </summary>
        private bool IsFilterSettingVisible = false;

        private void btnSetting_Click(object sender, EventArgs e)
        {
            Button bt = (Button)sender;
            // The button's Tag is expected to carry the key that GetFilter looks up.
            IFilter fil = GeoCoderApplication.Current.GeoCoderProcess.FilterManager.GetFilter(bt.Tag.ToString());
            if (fil == null)
            {
                TraceHelper.TraceError("Filtereinstellungen (" + bt.Tag + ") konnten nicht geladen werden!", null, true);
                MessageBox.Show(this, "Filtereinstellungen konnten nicht geladen werden!", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            IsFilterSettingVisible = true;
            int index = ParentWizard.GetPageIndex(this);
            // Only the first property page of the filter is inserted, directly after this page.
            ParentWizard.Pages.Insert(index + 1, fil.PropertyPages[0]);
            ParentWizard.NextPage = ParentWizard.Pages[index + 1];
            ParentWizard.GoNext();
        }

        private void numericUpAndDown_ValueChanged(object sender, EventArgs e)
        {
            SetControlValue();
        }

        public void SetControlValue()
        {
            // The total is shown in green when it is exactly 100, otherwise in red.
            int percSum = GetPercentageSum();
            if (percSum == 100)
                controlValue.ForeColor = System.Drawing.Color.Green;
            else
                controlValue.ForeColor = System.Drawing.Color.Red;
            
            controlValue.Text = percSum.ToString();
        }

        public void UpdateControls()
        {
            // NumericUpDown throws ArgumentOutOfRangeException when the value lies outside Minimum
            // and Maximum, which the designer leaves at their defaults of 0 and 100.
            this.numTotalPercent.Value = (decimal)GeoCoderApplication.Current.GeoCoderProcess.FilterManager.MinPercentageValue;                        
        }

        public void ClearControls()
        {
            pNumControls.Controls.Clear();
        }

        private void Page04_Filter_CancelPressed(object sender, System.ComponentModel.CancelEventArgs e) {

        }
    }
}
