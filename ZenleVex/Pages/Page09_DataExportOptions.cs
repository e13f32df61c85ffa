/*
 * Sets the export options that Export holds for Page10. On activation the page restores the
 * earlier choices, or defaults that depend on the writer type. It enables updating the source only
 * for a table writer of the same kind as the import. On Next, update and combined export need
 * latitude and longitude columns found in the source table. The checked sets are then ORed into
 * Export.Option, and the table names and map-link flags are stored. The arrays Sets, SetTexts,
 * chkSets and txtTableNames, and the result of GetTableNames, are parallel and indexed by set.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.DataWriter;
using BriveVik.GeoCoder.Common.Export;
using BriveVik.GeoCoder.Engine;

namespace ZenleVex.Pages
{
    /// <summary>
    /// Chooses which sets are exported, whether new tables are written or the source table is
    /// updated, the map links and the table names. Page10 exports with these settings.
    /// </summary>
    public class Page09_DataExportOptions : WizardPage
    {
        /// <summary>
        /// Index 1 must stay Ambiguous, and the order must match SetTexts, GetTableNames and the
        /// indices 0 to 5 used in NextPressed.
        /// </summary>
        private static readonly ExportOptions[] Sets =
        {
            ExportOptions.Finished, ExportOptions.Ambiguous, ExportOptions.Unfinished,
            ExportOptions.Dropped, ExportOptions.NotProcessed, ExportOptions.Statistic
        };
        private static readonly string[] SetTexts =
        {
            "Eindeutig geocodierte Datensätze", "Mehrdeutige Datensätze", "Nicht geocodierte Datensätze",
            "Verworfene Datensätze", "Nicht bearbeitete Datensätze", "Statistik"
        };

        /// <summary>
        /// Both arrays are sized from Sets and filled in InitializeComponent.
        /// </summary>
        private CheckBox[] chkSets = new CheckBox[Sets.Length];
        private TextBox[] txtTableNames = new TextBox[Sets.Length];
        private GroupBox grpSets;
        private TableLayoutPanel tlpSets;
        private GroupBox grpMethod;
        private RadioButton rbNewTables;
        private RadioButton rbUpdate;
        private CheckBox chkCombinedExport;
        private GroupBox grpLinks;
        private CheckBox chkGoogleMaps;
        private CheckBox chkBingMaps;
        private CheckBox chkOSM;

        public Page09_DataExportOptions()
        {
            InitializeComponent();
        }

        private void Page09_DataExportOptions_PageActivating(object sender, EventArgs e)
        {
            ParentWizard.CaptionImage = Properties.Resources.Page8_CaptionImage;
            Export export = GeoCoderApplication.Current.Export;

            IDataWriter writer = GeoCoderApplication.Current.ExportDataProvider;

            // Without an earlier choice the results and the statistic are exported; the clipboard
            // holds one set only, so there it is the geocoded rows.
            ExportOptions option = export.Option != ExportOptions.None ? export.Option
                : writer is ClipboardDataWriter ? ExportOptions.Finished
                : ExportOptions.Finished | ExportOptions.Ambiguous | ExportOptions.Unfinished | ExportOptions.Statistic;
            string[] tableNames = GetTableNames(export);
            for (int i = 0; i < Sets.Length; i++)
            {
                // Example: with Finished | Statistic, boxes 0 and 5 are checked and the others are
                // cleared.
                chkSets[i].Checked = option.HasFlag(Sets[i]);
                txtTableNames[i].Text = tableNames[i];
            }

            // The source can only be updated when the export goes to the format it came from; text
            // files and the clipboard are written anew as a whole, so only tables can be updated.
            rbUpdate.Enabled = !(writer is TextDataWriter) && !(writer is ClipboardDataWriter)
                && string.Equals(GeoCoderApplication.Current.ImportDataProvider.Title, writer.Title, StringComparison.InvariantCultureIgnoreCase);
            // An earlier Update choice is kept only while updating is possible with the current
            // writer.
            rbUpdate.Checked = rbUpdate.Enabled && export.WriterOptions.Action == DataWriterMethod.Update;
            rbNewTables.Checked = !rbUpdate.Checked;
            // Setting Checked raises CheckedChanged only when the value changes, so the call keeps
            // the ambiguous box in step either way.
            rbUpdate_CheckedChanged(rbUpdate, EventArgs.Empty);
            // The combined export writes new tables and then updates the source.
            chkCombinedExport.Enabled = rbUpdate.Enabled;
            // The combined export, like the update, is available only when the source can be
            // updated.
            chkCombinedExport.Checked = chkCombinedExport.Enabled && export.WriterOptions.UseCombinedExport;
            chkGoogleMaps.Checked = export.JoinGoogleMapsLink;
            chkBingMaps.Checked = export.JoinBingMapsLink;
            chkOSM.Checked = export.JoinOSMLink;
        }

        /// <summary>
        /// The results of an ambiguous item share its key, so that set cannot update the source.
        /// </summary>
        private void rbUpdate_CheckedChanged(object sender, EventArgs e)
        {
            // Index 1 is the ambiguous set; it is cleared and locked while the source is being
            // updated.
            chkSets[1].Enabled = !rbUpdate.Checked;
            if (rbUpdate.Checked)
                chkSets[1].Checked = false;
        }

        private static string[] GetTableNames(Export export)
        {
            // The order matches Sets, so index i belongs to Sets[i].
            return new[] { export.TableNameFinished, export.TableNameAmbiguous, export.TableNameUnfinished,
                export.TableNameDropped, export.TableNameNotProcessed, export.TableNameStatistic };
        }

        private void Page09_DataExportOptions_NextPressed(object sender, CancelEventArgs e)
        {
            Export export = GeoCoderApplication.Current.Export;
            DataWriterOption writerOptions = export.WriterOptions;
            // The combined export also writes into the source, so it needs the same coordinate
            // columns as an update.
            if (rbUpdate.Checked || chkCombinedExport.Checked)
            {
                // The target columns for the coordinates are found by name in the source table.
                writerOptions.TableName = GeoCoderApplication.Current.DataSource.TableName;
                // AutoAssignColumns fills the writer's column choices from the source columns. If
                // either coordinate column is not found, the page stays open.
                writerOptions.AutoAssignColumns(GeoCoderApplication.Current.DataSource.Columns);
                if (writerOptions.ColumnLatitude == null || writerOptions.ColumnLongitude == null)
                {
                    MessageBox.Show(this, "Die Quelltabelle enthält keine Spalten für die Koordinaten (Latitude/Longitude).\nBitte exportieren Sie in neue Tabellen.", "Exportoptionen", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    e.Cancel = true;
                    return;
                }
            }
            // A combined export without an update keeps Action at None, and UseCombinedExport
            // carries that choice.
            writerOptions.Action = rbUpdate.Checked ? DataWriterMethod.Update : DataWriterMethod.None;
            writerOptions.UseCombinedExport = chkCombinedExport.Checked;

            // Example: boxes 0, 2 and 5 checked give Finished | Unfinished | Statistic; none
            // checked gives None.
            ExportOptions option = ExportOptions.None;
            for (int i = 0; i < Sets.Length; i++)
            {
                if (chkSets[i].Checked)
                    option |= Sets[i];
            }
            export.Option = option;

            // Empty names are ignored by Export, which keeps the previous name.
            export.TableNameFinished = txtTableNames[0].Text.Trim();
            export.TableNameAmbiguous = txtTableNames[1].Text.Trim();
            export.TableNameUnfinished = txtTableNames[2].Text.Trim();
            export.TableNameDropped = txtTableNames[3].Text.Trim();
            export.TableNameNotProcessed = txtTableNames[4].Text.Trim();
            export.TableNameStatistic = txtTableNames[5].Text.Trim();

            export.JoinGoogleMapsLink = chkGoogleMaps.Checked;
            export.JoinBingMapsLink = chkBingMaps.Checked;
            export.JoinOSMLink = chkOSM.Checked;

            TraceHelper.TraceInformation("Info: Exportoptionen => " + export.Option + "; Methode: " + writerOptions.Action + "; Kombiniert: " + writerOptions.UseCombinedExport);
        }

        private static CheckBox NewCheckBox(string name, string text)
        {
            return new CheckBox { Name = name, Text = text, AutoSize = true };
        }

        private void InitializeComponent()
        {
            this.grpSets = new GroupBox();
            this.tlpSets = new TableLayoutPanel();
            this.grpMethod = new GroupBox();
            this.rbNewTables = new RadioButton();
            this.rbUpdate = new RadioButton();
            this.chkCombinedExport = NewCheckBox("chkCombinedExport", "Kombinierter Export");
            this.grpLinks = new GroupBox();
            this.chkGoogleMaps = NewCheckBox("chkGoogleMaps", "Google Maps");
            this.chkBingMaps = NewCheckBox("chkBingMaps", "Bing Maps");
            this.chkOSM = NewCheckBox("chkOSM", "OpenStreetMap");
            this.SuspendLayout();
            // 
            // tlpSets: one row per set, its check box and its table name
            // 
            this.tlpSets.ColumnCount = 2;
            this.tlpSets.Dock = DockStyle.Fill;
            this.tlpSets.Name = "tlpSets";
            for (int i = 0; i < Sets.Length; i++)
            {
                this.chkSets[i] = NewCheckBox("chk" + Sets[i], SetTexts[i]);
                this.txtTableNames[i] = new TextBox { Name = "txt" + Sets[i], Width = 140 };
                this.tlpSets.Controls.Add(this.chkSets[i]);
                this.tlpSets.Controls.Add(this.txtTableNames[i]);
            }
            // 
            // grpSets
            // 
            this.grpSets.Controls.Add(this.tlpSets);
            this.grpSets.Location = new System.Drawing.Point(15, 10);
            this.grpSets.Name = "grpSets";
            this.grpSets.Size = new System.Drawing.Size(360, 215);
            this.grpSets.Text = "Datensätze / Tabellenname";
            // 
            // grpMethod
            // 
            this.rbNewTables.AutoSize = true;
            this.rbNewTables.Location = new System.Drawing.Point(10, 20);
            this.rbNewTables.Name = "rbNewTables";
            this.rbNewTables.Text = "In neue Tabellen exportieren";
            this.rbUpdate.AutoSize = true;
            this.rbUpdate.Location = new System.Drawing.Point(10, 43);
            this.rbUpdate.Name = "rbUpdate";
            this.rbUpdate.Text = "Quelltabelle aktualisieren";
            this.rbUpdate.CheckedChanged += new EventHandler(this.rbUpdate_CheckedChanged);
            this.chkCombinedExport.Location = new System.Drawing.Point(10, 66);
            this.grpMethod.Controls.Add(this.rbNewTables);
            this.grpMethod.Controls.Add(this.rbUpdate);
            this.grpMethod.Controls.Add(this.chkCombinedExport);
            this.grpMethod.Location = new System.Drawing.Point(390, 10);
            this.grpMethod.Name = "grpMethod";
            this.grpMethod.Size = new System.Drawing.Size(205, 95);
            this.grpMethod.Text = "Exportart";
            // 
            // grpLinks
            // 
            this.chkGoogleMaps.Location = new System.Drawing.Point(10, 20);
            this.chkBingMaps.Location = new System.Drawing.Point(10, 43);
            this.chkOSM.Location = new System.Drawing.Point(10, 66);
            this.grpLinks.Controls.Add(this.chkGoogleMaps);
            this.grpLinks.Controls.Add(this.chkBingMaps);
            this.grpLinks.Controls.Add(this.chkOSM);
            this.grpLinks.Location = new System.Drawing.Point(390, 115);
            this.grpLinks.Name = "grpLinks";
            this.grpLinks.Size = new System.Drawing.Size(205, 110);
            this.grpLinks.Text = "Kartenlinks anfügen";
            // 
            // Page09_DataExportOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Caption = "Exportoptionen";
            this.Description = "Bitte wählen Sie, welche Datensätze wie exportiert werden sollen.";
            this.Controls.Add(this.grpSets);
            this.Controls.Add(this.grpMethod);
            this.Controls.Add(this.grpLinks);
            this.Name = "Page09_DataExportOptions";
            this.ShowFinish = false;
            this.Size = new System.Drawing.Size(611, 350);
            this.PageActivating += new EventHandler(this.Page09_DataExportOptions_PageActivating);
            this.NextPressed += new CancelEventHandler(this.Page09_DataExportOptions_NextPressed);
            this.ResumeLayout(false);
        }
    }
}
