/*
 * Shows the clipboard text in a read-only box and lets the wizard go on only while that text holds
 * more than white space. Activating the page and clicking the button both run the same handler,
 * which reads the clipboard again and then revalidates the page so CanNext follows the new text.
 * Pressing Next drops the provider's cached rows, so the table page parses the clipboard as it is
 * now and not rows read on an earlier pass.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Data.Providers.ClipboardDataProvider
{
    /// <summary>
    /// Source page of the clipboard provider: shows the text on the clipboard and reads it again
    /// on request; Next when there is text.
    /// </summary>
    public class ClipboardDataProviderPage1 : WizardPage
    {
        private readonly ClipboardDataProvider m_Provider;
        private readonly TextBox txtClipboard = new TextBox();
        private readonly Button btnRefresh = new Button();

        public ClipboardDataProviderPage1(ClipboardDataProvider provider)
        {
            m_Provider = provider;
            // The name contains "Page1", as IDataProvider expects of a source page.
            Name = "ClipboardDataProviderPage1";
            Caption = "Datenquelle auswählen";
            Description = "Bitte kopieren Sie die Adressen mit einer Kopfzeile (durch Tabulatoren getrennt, z.B. aus Excel) in die Zwischenablage.";
            Size = new Size(611, 350);

            var label = new Label { Text = "Inhalt der Zwischenablage", AutoSize = true, Location = new Point(20, 23) };
            btnRefresh.Text = "Erneut einlesen";
            btnRefresh.SetBounds(471, 18, 120, 23);
            btnRefresh.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            txtClipboard.Multiline = true;
            txtClipboard.ReadOnly = true;
            txtClipboard.WordWrap = false;
            txtClipboard.ScrollBars = ScrollBars.Both;
            txtClipboard.SetBounds(20, 50, 571, 280);
            txtClipboard.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.AddRange(new Control[] { label, btnRefresh, txtClipboard });

            btnRefresh.Click += btnRefresh_Click;
            // Coming back to the page picks up whatever was copied meanwhile.
            PageActivating += btnRefresh_Click;
            ValidatingPage += ClipboardDataProviderPage1_ValidatingPage;
            NextPressed += ClipboardDataProviderPage1_NextPressed;
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            txtClipboard.Text = Clipboard.GetText();
            // Validation runs after the box is filled, so the validating handler judges the text
            // just read.
            ValidatePage(true);
        }

        private void ClipboardDataProviderPage1_ValidatingPage(object sender, CancelEventArgs e)
        {
            // CanNext depends on the box's content, not on a fresh clipboard read, so a clipboard
            // holding only spaces or line breaks keeps Next disabled.
            CanNext = txtClipboard.Text.Trim().Length > 0;
        }

        /// <summary>
        /// The table page reads the clipboard anew.
        /// </summary>
        private void ClipboardDataProviderPage1_NextPressed(object sender, CancelEventArgs e)
        {
            // Only the cached table is dropped. TableName stays, so the table page selects the
            // same name and its read of Table loads the clipboard anew.
            m_Provider.Reset();
        }
    }
}
