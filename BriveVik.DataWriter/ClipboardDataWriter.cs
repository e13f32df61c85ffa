/*
 * Copies a DataTable to the Windows clipboard as tab-separated text: a header line of column
 * captions, then one line per row. Every cell, header cells included, is followed by a tab. Line
 * breaks inside values are flattened so each row stays on one line. The overloads with a table
 * name or action ignore both and do the same copy.
 */
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.DataWriter.Properties;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace BriveVik.DataWriter
{
    public class ClipboardDataWriter : IDataWriter
    {
        public string Title
        {
            get => "Zwischenablage";
        }

        public Image Icon
        {
            get => Resources.Clipboard;
        }

        public string NewFilename { get; set; }
        public string TableName { get; set; }

        public List<WizardPage> ExportPropertyPages
        {
            get => new List<WizardPage>();
        }

        public bool Write(DataTable table)
        {
            string output = string.Empty;
            try
            {
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    output += table.Columns[i].Caption + "\t";
                }

                foreach (DataRow rowItem in table.Rows)
                {
                    // Rows are separated by "\n" alone, for example "Name\tOrt\t\nAnna\tBonn\t".
                    output += "\n";
                    for (int i = 0; i < rowItem.ItemArray.Length; i++)
                    {
                        // Carriage returns are dropped and line feeds become spaces, so "A\r\nB"
                        // is copied as "A B". A DBNull cell gives an empty string.
                        string cleanedOutput = rowItem.ItemArray[i].ToString().Replace("\r", "");
                        output += cleanedOutput.Replace("\n", " ") + "\t";
                    }
                }
                // Only a text built whole goes to the clipboard. SetText throws on an empty string,
                // so a table with neither columns nor rows leaves the clipboard as it is.
                if (output.Length > 0)
                {
                    // Clipboard.SetText needs an STA thread; on any other thread it throws, and
                    // the error is traced and rethrown wrapped.
                    Clipboard.SetText(output);
                }
                return true;
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex.Message, ex, true);
                throw new Exception(ex.Message, ex);
            }
        }

        public bool Write(DataTable collection, string TabelName)
        {
            this.Write(collection);
            return true;
        }

        public bool Write(DataTable collection, string TabelName, DataWriterMethod action)
        {
            return this.Write(collection);
        }
    }
}
