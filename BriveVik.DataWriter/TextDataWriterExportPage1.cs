/*
 * Collects the text export's target file, separator and encoding and stores them in the shared
 * TextDataWriter. On activation the page proposes a file derived from the writer's current
 * Filename and selects the writer's separator and encoding in the lists. Typing runs validation
 * again, which enables Next and Finish only for a path with an extension in an existing directory.
 * On Next the page stores the choices and writes a sibling file for each remaining item collection
 * into the writer's FileList. m_ChosenFile remembers the last stored file, so a later visit shows
 * that file unchanged instead of deriving a new name again.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Providers.Common;

namespace BriveVik.DataWriter
{
    /// <summary>
    /// Export page of the TextDataWriter: the file of the geocoded addresses, separator and
    /// encoding. The other item collections go into files beside it, named with a suffix
    /// ("Adressen.csv" -> "Adressen_Mehrdeutig.csv").
    /// </summary>
    public class TextDataWriterExportPage1 : WizardPage
    {
        /// <summary>
        /// Each row pairs a FileList key with the suffix of its file name. For Adressen.csv the
        /// Statistic row gives Adressen_Statistik.csv in the same directory. Finished is not listed
        /// because it uses the chosen file itself.
        /// </summary>
        private static readonly string[,] Suffixes =
        {
            { "Ambiguous", "Mehrdeutig" }, { "Unfinished", "NichtErfolgreich" }, { "Dropped", "Verworfen" },
            { "Statistic", "Statistik" }, { "NotProcessed", "NichtVerarbeitet" },
        };

        private readonly TextDataWriter m_Writer;
        private readonly TextBox txtFilename = new TextBox();
        private readonly Button btnBrowse = new Button();
        private readonly ComboBox cboSeparator = new ComboBox();
        private readonly ComboBox cboEncoding = new ComboBox();
        /// <summary>
        /// Stays null until Next is pressed for the first time.
        /// </summary>
        private string m_ChosenFile;

        public TextDataWriterExportPage1(TextDataWriter writer)
        {
            m_Writer = writer;
            Name = "TextDataWriterExportPage1";
            Caption = "Daten exportieren";
            Description = "Bitte wählen Sie die Datei für die geocodierten Adressen; die übrigen Ergebnisse werden in Dateien daneben geschrieben.";
            Size = new Size(438, 212);

            var lblFilename = new Label { Text = "Dateiname", AutoSize = true, Location = new Point(19, 24) };
            var lblSeparator = new Label { Text = "Trennzeichen", AutoSize = true, Location = new Point(19, 78) };
            var lblEncoding = new Label { Text = "Zeichensatz", AutoSize = true, Location = new Point(19, 108) };
            txtFilename.SetBounds(22, 40, 363, 21);
            txtFilename.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            btnBrowse.SetBounds(391, 39, 28, 23);
            btnBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnBrowse.Text = "...";
            cboSeparator.SetBounds(120, 75, 180, 21);
            cboEncoding.SetBounds(120, 105, 180, 21);
            cboSeparator.DropDownStyle = ComboBoxStyle.DropDownList;
            cboEncoding.DropDownStyle = ComboBoxStyle.DropDownList;
            cboSeparator.Items.AddRange(DelimitedText.SeparatorNames);
            cboEncoding.Items.AddRange(DelimitedText.EncodingNames);
            Controls.AddRange(new Control[] { lblFilename, txtFilename, btnBrowse, lblSeparator, cboSeparator, lblEncoding, cboEncoding });

            txtFilename.TextChanged += txtFilename_TextChanged;
            btnBrowse.Click += btnBrowse_Click;
            PageActivating += TextDataWriterExportPage1_PageActivating;
            ValidatingPage += TextDataWriterExportPage1_ValidatingPage;
            NextPressed += TextDataWriterExportPage1_NextPressed;
        }

        private void TextDataWriterExportPage1_PageActivating(object sender, EventArgs e)
        {
            // Coming from an import of Adressen.csv, Filename differs from m_ChosenFile, so the
            // box shows Adressen_Ergebnis.csv in the same directory. After Next, Filename equals
            // m_ChosenFile and is shown as it is.
            string file = m_Writer.Filename;
            // Page08 hands over the imported file when it is a text file too: the results are
            // proposed beside it, not over it.
            if (!string.IsNullOrEmpty(file) && file != m_ChosenFile)
            {
                file = Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file) + "_Ergebnis" + Path.GetExtension(file));
            }
            // Setting Text raises TextChanged, which already validates once before the explicit
            // call below.
            txtFilename.Text = file;
            // IndexOf returns -1 for a separator or code page missing from the lists, and Math.Max
            // then falls back to the first entry. Separators must be in the same order as
            // SeparatorNames, and CodePages in the same order as EncodingNames.
            cboSeparator.SelectedIndex = Math.Max(Array.IndexOf(DelimitedText.Separators, m_Writer.Separator), 0);
            cboEncoding.SelectedIndex = Math.Max(Array.IndexOf(DelimitedText.CodePages, m_Writer.Encoding.CodePage), 0);
            ValidatePage(true);
        }

        /// <summary>
        /// As on the Access and Excel export pages: a file name with an extension in an existing
        /// directory.
        /// </summary>
        private void TextDataWriterExportPage1_ValidatingPage(object sender, CancelEventArgs e)
        {
            string file = txtFilename.Text.Trim();
            // A bare name such as a.csv has an empty directory part, and Directory.Exists returns
            // false for it, so the user must give a full path.
            CanNext = file.Length > 0 && Path.GetExtension(file).Length > 0 && Directory.Exists(Path.GetDirectoryName(file));
            CanFinish = CanNext;
        }

        private void TextDataWriterExportPage1_NextPressed(object sender, CancelEventArgs e)
        {
            string file = txtFilename.Text.Trim();
            // DropDownList allows no free text, and activation set both indexes to at least 0, so
            // these lookups read real entries.
            m_Writer.Separator = DelimitedText.Separators[cboSeparator.SelectedIndex];
            m_Writer.Encoding = Encoding.GetEncoding(DelimitedText.CodePages[cboEncoding.SelectedIndex]);
            m_Writer.Filename = file;
            m_ChosenFile = file;
            // All five sibling entries are rewritten on every Next, so changing the main file
            // moves them along with it.
            for (int i = 0; i < Suffixes.GetLength(0); i++)
            {
                m_Writer.FileList[Suffixes[i, 0]] = Path.Combine(Path.GetDirectoryName(file), Path.GetFileNameWithoutExtension(file) + "_" + Suffixes[i, 1] + Path.GetExtension(file));
            }
        }

        private void txtFilename_TextChanged(object sender, EventArgs e)
        {
            ValidatePage(true);
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (var dialog = new SaveFileDialog())
            {
                // With AddExtension, a name typed without an extension gets the extension of the
                // selected filter, which keeps the page's extension check passing.
                dialog.Filter = "Textdatei (*.csv)|*.csv|Textdatei (*.txt)|*.txt";
                dialog.RestoreDirectory = true;
                dialog.Title = "Speichern";
                dialog.AddExtension = true;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // This assignment triggers validation through TextChanged.
                    txtFilename.Text = dialog.FileName;
                }
            }
        }
    }
}
