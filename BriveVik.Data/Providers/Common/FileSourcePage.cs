/*
 * Lets the user pick the source file of a file-based provider and hands it over only on Next. The
 * text box is filled from the provider's Filename when the page activates, and every edit or
 * browse result calls ValidatePage. The page's check allows Next only while the trimmed text names
 * an existing file. Only the Next handler writes back, through the virtual ApplySettings, so a
 * path typed and then left with Back never reaches the provider.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Data.Providers.Common
{
    /// <summary>
    /// Source page of the file providers: the file to import; Next only for an existing file.
    /// </summary>
    public class FileSourcePage : WizardPage
    {
        /// <summary>
        /// Protected so a derived page can cast it to its own provider type and add its own
        /// settings.
        /// </summary>
        protected readonly FileDataProvider m_Provider;
        private readonly TextBox txtFilename = new TextBox();
        private readonly Button btnBrowse = new Button();

        public FileSourcePage(FileDataProvider provider)
        {
            m_Provider = provider;
            // Example: an ExcelDataProvider gives the page name "ExcelDataProviderPage1".
            Name = provider.GetType().Name + "Page1";
            Caption = "Datenquelle auswählen";
            Description = "Bitte wählen Sie die Datei, aus der die Adressen importiert werden sollen.";
            Size = new Size(438, 212);

            var label = new Label { Text = "Dateiname", AutoSize = true, Location = new Point(19, 24) };
            txtFilename.SetBounds(22, 40, 363, 21);
            txtFilename.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            btnBrowse.SetBounds(391, 39, 28, 23);
            btnBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnBrowse.Text = "...";
            Controls.AddRange(new Control[] { label, txtFilename, btnBrowse });

            txtFilename.TextChanged += txtFilename_TextChanged;
            btnBrowse.Click += btnBrowse_Click;
            PageActivating += FileSourcePage_PageActivating;
            ValidatingPage += FileSourcePage_ValidatingPage;
            NextPressed += FileSourcePage_NextPressed;
        }

        /// <summary>
        /// Hands the page's choices to the provider (on Next).
        /// </summary>
        protected virtual void ApplySettings()
        {
            // Trimmed the same way as in the existence check; the Filename setter of
            // FileDataProvider resets the provider.
            m_Provider.Filename = txtFilename.Text.Trim();
        }

        private void FileSourcePage_PageActivating(object sender, EventArgs e)
        {
            txtFilename.Text = m_Provider.Filename;
            ValidatePage(true);
        }

        private void FileSourcePage_ValidatingPage(object sender, CancelEventArgs e)
        {
            // File.Exists is false for an empty text and for a directory, so either one keeps Next
            // disabled.
            CanNext = File.Exists(txtFilename.Text.Trim());
        }

        private void FileSourcePage_NextPressed(object sender, CancelEventArgs e)
        {
            ApplySettings();
        }

        private void txtFilename_TextChanged(object sender, EventArgs e)
        {
            ValidatePage(true);
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog())
            {
                dialog.Filter = m_Provider.FileFilter;
                dialog.RestoreDirectory = true;
                dialog.Title = "Öffnen";
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // Assigning the text raises TextChanged, which checks the page again; a
                    // cancelled dialog leaves the text as it was.
                    txtFilename.Text = dialog.FileName;
                }
            }
        }
    }
}
