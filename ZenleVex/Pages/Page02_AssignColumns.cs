/*
 * Links the imported table's columns to the address parts. On activation each combo gets an empty
 * entry plus the table's column names. It preselects a column assigned earlier, or otherwise the
 * first column whose trimmed, lower-cased name is in that part's guess list. The default-country
 * combo is filled from the country manager. On Next at least a zip or a city column is required.
 * The names are then stored in GeoCoderApplication, and the matching DataColumn objects go to
 * Export. GetColumn turns the empty entry into null, which both places read as "not assigned".
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.GeoCoder.Engine;

namespace ZenleVex.Pages
{
    /// <summary>
    /// Assigns the columns of the imported table to the address parts and chooses the default
    /// country for addresses without one.
    /// </summary>
    public class Page02_AssignColumns : WizardPage
    {
        /// <summary>
        /// The empty first entry of every column combo means "no column"; GetColumn returns null
        /// for it.
        /// </summary>
        private const string NoColumn = "";

        private TableLayoutPanel tlpColumns;
        private ComboBox cboID;
        private ComboBox cboStreet;
        private ComboBox cboHouseNumber;
        private ComboBox cboZIP;
        private ComboBox cboCity;
        private ComboBox cboCountry;
        private ComboBox cboCountryDefault;
        private ToolTip tt;
        private IContainer components;

        public Page02_AssignColumns()
        {
            InitializeComponent();
        }

        private void Page02_AssignColumns_PageActivating(object sender, EventArgs e)
        {
            ParentWizard.CaptionImage = Properties.Resources.PropertyPage_Table;

            DataTable table = GeoCoderApplication.Current.ImportDataProvider.Table;
            // The names come in table order, so the name guess in FillColumns picks the earliest
            // matching column.
            string[] columns = table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray();

            // An assignment made earlier for the same table wins over the name guess.
            FillColumns(cboID, columns, GeoCoderApplication.Current.IDColumn, "id", "nr", "nummer", "kundennr", "key", "schlüssel");
            FillColumns(cboStreet, columns, GeoCoderApplication.Current.StreetColumn, "straße", "strasse", "str", "str.", "street", "adresse");
            FillColumns(cboHouseNumber, columns, GeoCoderApplication.Current.HouseNumberColumn, "hausnummer", "hausnr", "hausnr.", "hnr", "nr.", "housenumber");
            FillColumns(cboZIP, columns, GeoCoderApplication.Current.PLZColumn, "plz", "postleitzahl", "zip", "postcode");
            FillColumns(cboCity, columns, GeoCoderApplication.Current.CityColumn, "ort", "stadt", "city", "gemeinde", "wohnort");
            FillColumns(cboCountry, columns, GeoCoderApplication.Current.CountryColumn, "land", "country", "staat", "länderkennzeichen");

            cboCountryDefault.Items.Clear();
            cboCountryDefault.Items.AddRange(GeoCoderApplication.Current.CountryManager.GetCountries().ToArray());
            // A default country chosen earlier wins; otherwise the country manager's default is
            // used.
            string country = string.IsNullOrEmpty(GeoCoderApplication.Current.CountryDefault)
                ? GeoCoderApplication.Current.CountryManager.GetDefaultCountry()
                : GeoCoderApplication.Current.CountryDefault;
            cboCountryDefault.SelectedItem = country;
            // If that name is not in the list, no item is selected and the index stays -1. The
            // first country is taken instead, so a default exists whenever the list has any
            // entries.
            if (cboCountryDefault.SelectedIndex < 0 && cboCountryDefault.Items.Count > 0)
                cboCountryDefault.SelectedIndex = 0;
        }

        private static void FillColumns(ComboBox combo, string[] columns, string assigned, params string[] names)
        {
            combo.Items.Clear();
            combo.Items.Add(NoColumn);
            combo.Items.AddRange(columns);

            // Example: a column named " PLZ " becomes "plz" and matches the zip list. An assigned
            // name that is no longer among the columns falls through to the guess. No match gives
            // null, which selects the empty entry.
            string selected = columns.Contains(assigned) ? assigned
                : columns.FirstOrDefault(c => names.Contains(c.Trim().ToLowerInvariant()));
            combo.SelectedItem = selected ?? NoColumn;
        }

        private static string GetColumn(ComboBox combo)
        {
            string name = (string)combo.SelectedItem;
            // Both the empty entry and no selection give null.
            return string.IsNullOrEmpty(name) ? null : name;
        }

        /// <summary>
        /// Stores the names in GeoCoderApplication and the table's columns in Export, which builds
        /// the export tables from them. Without zip and city an address cannot be geocoded.
        /// </summary>
        private void Page02_AssignColumns_NextPressed(object sender, CancelEventArgs e)
        {
            // Only a missing zip together with a missing city is rejected; one of the two is
            // enough.
            if (GetColumn(cboZIP) == null && GetColumn(cboCity) == null)
            {
                MessageBox.Show(this, "Bitte weisen Sie mindestens die Spalte für die PLZ oder für den Ort zu.", "Spaltenzuweisung", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                e.Cancel = true;
                return;
            }

            GeoCoderApplication app = GeoCoderApplication.Current;
            DataTable table = app.ImportDataProvider.Table;

            app.IDColumn = GetColumn(cboID);
            app.StreetColumn = GetColumn(cboStreet);
            app.HouseNumberColumn = GetColumn(cboHouseNumber);
            app.PLZColumn = GetColumn(cboZIP);
            app.CityColumn = GetColumn(cboCity);
            app.CountryColumn = GetColumn(cboCountry);
            // This is null only when the country list was empty and nothing could be selected.
            app.CountryDefault = (string)cboCountryDefault.SelectedItem;
            app.CountryISO = app.CountryManager.MatchCountry(app.CountryDefault);
            app.DataSource = table;

            // The names came from this same table's columns, so the indexer finds each assigned
            // name.
            app.Export.IDColumn = app.IDColumn == null ? null : table.Columns[app.IDColumn];
            app.Export.StreetColumn = app.StreetColumn == null ? null : table.Columns[app.StreetColumn];
            app.Export.HousenumberColumn = app.HouseNumberColumn == null ? null : table.Columns[app.HouseNumberColumn];
            app.Export.PLZColumn = app.PLZColumn == null ? null : table.Columns[app.PLZColumn];
            app.Export.CityColumn = app.CityColumn == null ? null : table.Columns[app.CityColumn];
            // The country is passed as a name plus its column's data type, not as a DataColumn.
            app.Export.CountryColumnName = app.CountryColumn;
            app.Export.CountryColumnNameType = app.CountryColumn == null ? null : table.Columns[app.CountryColumn].DataType;

            TraceHelper.TraceInformation("Info: Spalten zugewiesen => ID: " + app.IDColumn + "; Straße: " + app.StreetColumn + "; Hausnummer: " + app.HouseNumberColumn +
                "; PLZ: " + app.PLZColumn + "; Ort: " + app.CityColumn + "; Land: " + app.CountryColumn + "; Standardland: " + app.CountryDefault);
        }

        /// <summary>
        /// With two columns in the panel, each label and combo pair fills one row. DropDownList
        /// allows only list entries, so SelectedItem is always a filled name or the empty entry.
        /// </summary>
        private ComboBox AddRow(string caption, string name, string toolTip)
        {
            var label = new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left };
            var combo = new ComboBox { Name = name, DropDownStyle = ComboBoxStyle.DropDownList, Width = 250 };
            tt.SetToolTip(combo, toolTip);
            tlpColumns.Controls.Add(label);
            tlpColumns.Controls.Add(combo);
            return combo;
        }

        /// <summary>
        /// The rows appear in the order of the AddRow calls below.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this.tt = new ToolTip(this.components);
            this.tlpColumns = new TableLayoutPanel();
            this.SuspendLayout();
            // 
            // tlpColumns
            // 
            this.tlpColumns.ColumnCount = 2;
            this.tlpColumns.AutoSize = true;
            this.tlpColumns.Location = new System.Drawing.Point(60, 25);
            this.tlpColumns.Name = "tlpColumns";
            this.cboID = AddRow("ID:", "cboID", "Spalte, die einen Datensatz eindeutig kennzeichnet");
            this.cboStreet = AddRow("Straße:", "cboStreet", "Spalte mit der Straße (ggf. mit Hausnummer)");
            this.cboHouseNumber = AddRow("Hausnummer:", "cboHouseNumber", "Spalte mit der Hausnummer, falls sie nicht in der Straße steht");
            this.cboZIP = AddRow("PLZ:", "cboZIP", "Spalte mit der Postleitzahl");
            this.cboCity = AddRow("Ort:", "cboCity", "Spalte mit dem Ort");
            this.cboCountry = AddRow("Land:", "cboCountry", "Spalte mit dem Land");
            this.cboCountryDefault = AddRow("Standardland:", "cboCountryDefault", "Land für Adressen ohne Landesangabe");
            // 
            // Page02_AssignColumns
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Caption = "Spalten zuweisen";
            this.Description = "Bitte weisen Sie die Spalten Ihrer Datenquelle den Adressbestandteilen zu.";
            this.Controls.Add(this.tlpColumns);
            this.Name = "Page02_AssignColumns";
            this.ShowFinish = false;
            this.Size = new System.Drawing.Size(611, 350);
            this.PageActivating += new EventHandler(this.Page02_AssignColumns_PageActivating);
            this.NextPressed += new CancelEventHandler(this.Page02_AssignColumns_NextPressed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
