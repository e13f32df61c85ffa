/*
 * Collects an ODBC data source for the provider and connects once before the wizard may move on.
 * While the user edits, Next only needs a non-blank entry. On Next the text becomes the provider's
 * connection string, and a failed test shows the driver's message and keeps the page open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;

namespace BriveVik.Data.Providers.ODBCDataProvider
{
    /// <summary>
    /// Source page of the ODBC provider: a DSN name or a whole connection string; Next only when
    /// it connects.
    /// </summary>
    public class ODBCDataProviderPage1 : WizardPage
    {
        private readonly ODBCDataProvider m_Provider;
        private readonly TextBox txtConnection = new TextBox();

        public ODBCDataProviderPage1(ODBCDataProvider provider)
        {
            m_Provider = provider;
            Name = "ODBCDataProviderPage1";
            Caption = "Datenquelle auswählen";
            Description = "Bitte geben Sie den Namen der ODBC-Datenquelle (DSN) oder eine Verbindungszeichenfolge an.";
            Size = new Size(438, 212);

            var label = new Label { Text = "DSN oder Verbindungszeichenfolge (z.B. Driver=...;Database=...)", AutoSize = true, Location = new Point(19, 24) };
            txtConnection.SetBounds(22, 40, 397, 21);
            txtConnection.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Controls.AddRange(new Control[] { label, txtConnection });

            txtConnection.TextChanged += txtConnection_TextChanged;
            PageActivating += ODBCDataProviderPage1_PageActivating;
            ValidatingPage += ODBCDataProviderPage1_ValidatingPage;
            NextPressed += ODBCDataProviderPage1_NextPressed;
        }

        private void ODBCDataProviderPage1_PageActivating(object sender, EventArgs e)
        {
            txtConnection.Text = m_Provider.ConnectionString;
            ValidatePage(true);
        }

        private void ODBCDataProviderPage1_ValidatingPage(object sender, CancelEventArgs e)
        {
            // Only non-blank text is required here; whether it really connects is checked when
            // Next is pressed.
            CanNext = txtConnection.Text.Trim().Length > 0;
        }

        private void txtConnection_TextChanged(object sender, EventArgs e)
        {
            ValidatePage(true);
        }

        private void ODBCDataProviderPage1_NextPressed(object sender, CancelEventArgs e)
        {
            // A plain name is a DSN.
            string text = txtConnection.Text.Trim();
            // Example: "Adressen" becomes "DSN=Adressen", while "Driver=x;Database=y" is kept as
            // typed. The ConnectionString setter also resets the provider.
            m_Provider.ConnectionString = text.Contains("=") ? text : "DSN=" + text;
            try
            {
                // The new string stays on the provider even when this test fails.
                m_Provider.TestConnection();
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this, ex, "Die Verbindung zur ODBC-Datenquelle konnte nicht hergestellt werden:\n" + ex.Message);
                // Cancelling the Next event keeps the user on this page to correct the entry.
                e.Cancel = true;
            }
        }
    }
}
