/*
 * Shows the counts of the last geocoding run and its duration. On each activation the table panel
 * is cleared, then one caption and value pair of labels is added per figure. Clearing first keeps
 * the rows from repeating when the page is shown again.
 */
using System;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.GeoCoder.Common;
using BriveVik.GeoCoder.Engine;

namespace ZenleVex.Pages
{
    /// <summary>
    /// Shows the counts of the geocoding run.
    /// </summary>
    public class Page06_GeocoderStatistic : WizardPage
    {
        private TableLayoutPanel tlpStatistic;

        public Page06_GeocoderStatistic()
        {
            InitializeComponent();
        }

        private void Page06_GeocoderStatistic_PageActivating(object sender, EventArgs e)
        {
            ParentWizard.CaptionImage = Properties.Resources.Page7_CaptionImage;

            GeoCoderProcessStatistic statistic = GeoCoderApplication.Current.GeoCoderProcess.Statistic;
            tlpStatistic.Controls.Clear();
            AddRow("Anzahl Datensätze:", statistic.AddressCount);
            AddRow("Bearbeitete Datensätze:", statistic.AddressProcessed);
            AddRow("Eindeutig geocodiert:", statistic.GoodResults);
            AddRow("Mehrdeutige Adressen:", statistic.AmbiguousResults);
            AddRow("Fehlerhafte Geocodierung:", statistic.ErrorResults);
            AddRow("davon verworfen:", statistic.DroppedResults);
            AddRow("Manuell aufgelöst:", statistic.ConflictResolutiuonResults);
            AddRow("Nicht bearbeitet:", statistic.NotProcessed);
            AddRow("Dauer:", GeoCoderApplication.Current.Duration);
        }

        private void AddRow(string caption, object value)
        {
            // With two columns in the panel, each caption and value pair forms one row.
            // Convert.ToString handles both the counts and the duration string, and turns a null
            // duration into "".
            tlpStatistic.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Right });
            // The bold font is derived from the page's own Font, so it keeps the page's face and
            // size.
            tlpStatistic.Controls.Add(new Label { Text = Convert.ToString(value), AutoSize = true, Anchor = AnchorStyles.Left, Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold) });
        }

        private void InitializeComponent()
        {
            this.tlpStatistic = new TableLayoutPanel();
            this.SuspendLayout();
            // 
            // tlpStatistic
            // 
            this.tlpStatistic.AutoSize = true;
            this.tlpStatistic.ColumnCount = 2;
            this.tlpStatistic.Location = new System.Drawing.Point(120, 30);
            this.tlpStatistic.Name = "tlpStatistic";
            // 
            // Page06_GeocoderStatistic
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Caption = "Statistik";
            this.Description = "Ergebnis der Geocodierung.";
            this.Controls.Add(this.tlpStatistic);
            this.Name = "Page06_GeocoderStatistic";
            this.ShowFinish = false;
            this.Size = new System.Drawing.Size(611, 350);
            this.PageActivating += new EventHandler(this.Page06_GeocoderStatistic_PageActivating);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
