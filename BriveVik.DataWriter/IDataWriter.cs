using System.Collections.Generic;
using System.Data;
using System.Drawing;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.DataWriter
{
    /// <summary>
    /// An export target of the wizard: its pages choose where to write, Write writes one table.
    /// </summary>
    public interface IDataWriter
    {
        /// <summary>
        /// Shown in the export list; the import provider of the same format has the same title.
        /// </summary>
        string Title { get; }

        Image Icon { get; }

        string TableName { get; set; }

        List<WizardPage> ExportPropertyPages { get; }

        bool Write(DataTable table, string tableName);

        bool Write(DataTable table, string tableName, DataWriterMethod action);
    }
}
