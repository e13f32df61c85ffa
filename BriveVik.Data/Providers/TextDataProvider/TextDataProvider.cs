/*
 * Reads one delimited text file as a single table, with ';' as separator and UTF-8 as defaults
 * until the source page changes them. Setting the file also names the table after it, and that is
 * the only name GetTableNames returns. LoadTable hands a reader over the file to DelimitedText.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Text;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Providers.Common;

namespace BriveVik.Data.Providers.TextDataProvider
{
    /// <summary>
    /// Reads a delimited text file with a header row; the file is the only table, named after it.
    /// </summary>
    public class TextDataProvider : FileDataProvider
    {
        public TextDataProvider()
        {
            Separator = ';';
            Encoding = Encoding.UTF8;
        }

        public override string Title
        {
            get { return "Textdatei"; }
        }

        public override string Caption
        {
            get { return "Textdatei"; }
        }

        public override Image Icon
        {
            get { return Properties.Resources.Text; }
        }

        public override string Filename
        {
            get { return base.Filename; }
            set
            {
                base.Filename = value;
                // Example: "C:\Daten\adressen.csv" gives the table name "adressen.csv";
                // base.Filename has already reset the provider.
                TableName = Path.GetFileName(value);
            }
        }

        public char Separator { get; set; }

        /// <summary>
        /// Encoding of a file without byte order mark.
        /// </summary>
        public Encoding Encoding { get; set; }

        protected internal override string FileFilter
        {
            get { return "Textdatei (*.csv;*.txt)|*.csv;*.txt|Alle Dateien (*.*)|*.*"; }
        }

        public override List<string> GetTableNames()
        {
            return new List<string> { TableName };
        }

        protected override DataTable LoadTable()
        {
            // The final true lets a byte order mark override Encoding; the reader is closed once
            // the table has been read.
            using (var reader = new StreamReader(Filename, Encoding, true))
            {
                return DelimitedText.Read(reader, Separator);
            }
        }

        protected override WizardPage CreateSourcePage()
        {
            return new TextDataProviderPage1(this);
        }
    }
}
