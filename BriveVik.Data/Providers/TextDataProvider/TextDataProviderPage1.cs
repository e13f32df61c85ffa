/*
 * Extends the file source page with choices for separator and encoding. The combo boxes are filled
 * from DelimitedText's name lists, and their selected index is used directly on Separators and
 * CodePages. So those arrays must be paired by position with the names.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using BriveVik.Data.Providers.Common;

namespace BriveVik.Data.Providers.TextDataProvider
{
    /// <summary>
    /// Source page of the text provider: the file, its separator and its encoding.
    /// </summary>
    public class TextDataProviderPage1 : FileSourcePage
    {
        private readonly ComboBox cboSeparator = new ComboBox();
        private readonly ComboBox cboEncoding = new ComboBox();

        public TextDataProviderPage1(TextDataProvider provider)
            : base(provider)
        {
            var lblSeparator = new Label { Text = "Trennzeichen", AutoSize = true, Location = new Point(19, 78) };
            var lblEncoding = new Label { Text = "Zeichensatz", AutoSize = true, Location = new Point(19, 108) };
            cboSeparator.SetBounds(120, 75, 180, 21);
            cboEncoding.SetBounds(120, 105, 180, 21);
            cboSeparator.DropDownStyle = ComboBoxStyle.DropDownList;
            cboEncoding.DropDownStyle = ComboBoxStyle.DropDownList;
            cboSeparator.Items.AddRange(DelimitedText.SeparatorNames);
            cboEncoding.Items.AddRange(DelimitedText.EncodingNames);
            Controls.AddRange(new Control[] { lblSeparator, cboSeparator, lblEncoding, cboEncoding });
            // Added after the base constructor's handler, so with the usual event order it runs
            // after the file name is loaded.
            PageActivating += TextDataProviderPage1_PageActivating;
        }

        private TextDataProvider Provider
        {
            get { return (TextDataProvider)m_Provider; }
        }

        protected override void ApplySettings()
        {
            // Separator and encoding are set before base.ApplySettings, whose Filename assignment
            // resets the provider with the new settings already in place.
            Provider.Separator = DelimitedText.Separators[cboSeparator.SelectedIndex];
            Provider.Encoding = Encoding.GetEncoding(DelimitedText.CodePages[cboEncoding.SelectedIndex]);
            base.ApplySettings();
        }

        private void TextDataProviderPage1_PageActivating(object sender, EventArgs e)
        {
            // A value missing from the list gives an index of -1, which Math.Max turns into 0. For
            // example, a separator that is not in Separators selects the first entry.
            cboSeparator.SelectedIndex = Math.Max(Array.IndexOf(DelimitedText.Separators, Provider.Separator), 0);
            cboEncoding.SelectedIndex = Math.Max(Array.IndexOf(DelimitedText.CodePages, Provider.Encoding.CodePage), 0);
        }
    }
}
