/*
 * Table page of every provider. On activation it asks the provider for its table names and fills
 * the list. It selects the table chosen before, or else the first one, and loads it into a
 * read-only grid with a row count. Picking another entry sets the provider's TableName, which
 * drops the cached rows, and reads that table. Read errors appear in a message box and leave the
 * grid empty. Next is allowed only while the grid has a data source, so a failed read blocks the
 * wizard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;

namespace BriveVik.Data.Providers.Common
{
    /// <summary>
    /// Table page of every provider: the table (sheet) of the source and a preview of its rows;
    /// Next once the table could be read.
    /// </summary>
    public class DataProviderPage2 : WizardPage
    {
        private readonly DataProvider m_Provider;
        private readonly ComboBox cboTables = new ComboBox();
        private readonly Label lblRows = new Label();
        private readonly DataGridView grdRows = new DataGridView();
        /// <summary>
        /// Set while the list is refilled, so SelectedIndexChanged does not call SelectTable.
        /// SelectTable then runs once, after the list is complete.
        /// </summary>
        private bool m_Filling;

        public DataProviderPage2(DataProvider provider)
        {
            m_Provider = provider;
            // E.g. "AccessDataProviderPage2", so the name contains "Page2" as IDataProvider
            // expects.
            Name = provider.GetType().Name + "Page2";
            Caption = "Tabelle auswählen";
            Description = "Bitte wählen Sie die Tabelle mit den Adressen. Die Vorschau zeigt ihre Datensätze.";
            Size = new Size(611, 350);

            var label = new Label { Text = "Tabelle", AutoSize = true, Location = new Point(20, 23) };
            cboTables.DropDownStyle = ComboBoxStyle.DropDownList;
            cboTables.SetBounds(80, 20, 330, 21);
            cboTables.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblRows.SetBounds(420, 23, 171, 13);
            lblRows.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblRows.TextAlign = ContentAlignment.TopRight;
            grdRows.SetBounds(20, 50, 571, 280);
            grdRows.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            grdRows.ReadOnly = true;
            grdRows.AllowUserToAddRows = false;
            grdRows.AllowUserToDeleteRows = false;
            grdRows.RowHeadersVisible = false;
            Controls.AddRange(new Control[] { label, cboTables, lblRows, grdRows });

            cboTables.SelectedIndexChanged += cboTables_SelectedIndexChanged;
            PageActivating += DataProviderPage2_PageActivating;
            ValidatingPage += DataProviderPage2_ValidatingPage;
        }

        private void DataProviderPage2_PageActivating(object sender, EventArgs e)
        {
            List<string> names;
            try
            {
                names = m_Provider.GetTableNames();
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this, ex, "Die Tabellen der Datenquelle konnten nicht gelesen werden:\n" + ex.Message);
                // With no names the index stays -1, and SelectTable(null) clears TableName.
                // CanRetrieveData then turns false, Table returns null and Next stays disabled.
                names = new List<string>();
            }

            // The table chosen before stays chosen; otherwise the first one is taken.
            int index = names.IndexOf(m_Provider.TableName);
            // E.g. names {"Kunden", "Lieferanten"}: a TableName of "Lieferanten" keeps index 1,
            // while "Alt" or null falls back to index 0, "Kunden".
            if (index < 0 && names.Count > 0)
            {
                index = 0;
            }
            m_Filling = true;
            cboTables.Items.Clear();
            cboTables.Items.AddRange(names.ToArray());
            cboTables.SelectedIndex = index;
            m_Filling = false;
            SelectTable(index < 0 ? null : names[index]);
        }

        private void cboTables_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!m_Filling)
            {
                SelectTable((string)cboTables.SelectedItem);
            }
        }

        private void SelectTable(string name)
        {
            // Assigning TableName always calls Reset, so assigning the same name again would
            // discard the cached rows and re-read the source each time the page is shown.
            if (m_Provider.TableName != name)
            {
                m_Provider.TableName = name;
            }

            DataTable table = null;
            try
            {
                // Table reads the source lazily, so errors from LoadTable surface here.
                table = m_Provider.Table;
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this, ex, "Die Tabelle konnte nicht gelesen werden:\n" + ex.Message);
            }
            grdRows.DataSource = table;
            // E.g. "12 Datensätze"; a table without rows still counts as read and allows Next.
            lblRows.Text = table == null ? "" : table.Rows.Count + " Datensätze";
            ValidatePage(true);
        }

        private void DataProviderPage2_ValidatingPage(object sender, CancelEventArgs e)
        {
            // DataSource is null after a failed read or without a table.
            CanNext = grdRows.DataSource != null;
        }
    }
}
