using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Data.Providers.Common;
using BriveVik.DataWriter.Exceptions;
using BriveVik.DataWriter.Properties;

namespace BriveVik.DataWriter
{
    /// <summary>
    /// Writes each table into a delimited text file with a header row. FileList holds the file
    /// of each item collection under the keys Export reads ("Finished", "Ambiguous", "Unfinished",
    /// "Dropped", "Statistic", "NotProcessed"), as chosen on the export page.
    /// </summary>
    public class TextDataWriter : IDataWriter, IFileBasedDataWriter
    {
        private List<WizardPage> m_Pages;

        public TextDataWriter()
        {
            FileList = new Hashtable();
            Separator = ';';
            Encoding = Encoding.UTF8;
        }

        public string Title
        {
            get { return "Textdatei"; }
        }

        public Image Icon
        {
            get { return Resources.Text; }
        }

        public string TableName { get; set; }

        public Hashtable FileList { get; private set; }

        /// <summary>
        /// The file of the geocoded addresses ("Finished"), the one Page10 opens.
        /// </summary>
        public string Filename
        {
            get { return (string)FileList["Finished"]; }
            set { FileList["Finished"] = value; }
        }

        public char Separator { get; set; }

        public Encoding Encoding { get; set; }

        public List<WizardPage> ExportPropertyPages
        {
            get
            {
                if (m_Pages == null)
                {
                    m_Pages = new List<WizardPage> { new TextDataWriterExportPage1(this) };
                }
                return m_Pages;
            }
        }

        /// <summary>
        /// Writes the table into the file tableName (a path, taken from FileList), replacing it.
        /// </summary>
        public bool Write(DataTable table, string tableName)
        {
            FileStream stream;
            try
            {
                stream = new FileStream(tableName, FileMode.Create, FileAccess.Write, FileShare.Read);
            }
            catch (IOException ex) when ((ex.HResult & 0xFFFF) == 32 || (ex.HResult & 0xFFFF) == 33)
            {
                // Sharing or lock violation: the file is open in another program (e.g. Excel).
                throw new FileAlreadyOpenedException(ex.Message);
            }

            string separator = Separator.ToString();
            using (var writer = new StreamWriter(stream, Encoding))
            {
                writer.WriteLine(string.Join(separator, table.Columns.Cast<DataColumn>().Select(c => DelimitedText.Quote(c.Caption, Separator))));
                foreach (DataRow row in table.Rows)
                {
                    writer.WriteLine(string.Join(separator, row.ItemArray.Select(v => DelimitedText.Quote(Convert.ToString(v), Separator))));
                }
            }
            return true;
        }

        /// <summary>
        /// A text file is always written anew, whatever the action.
        /// </summary>
        public bool Write(DataTable table, string tableName, DataWriterMethod action)
        {
            return Write(table, tableName);
        }
    }
}
