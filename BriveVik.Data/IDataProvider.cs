using System.Collections.Generic;
using System.Data;
using System.Drawing;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.Data
{
    /// <summary>
    /// An import source of the wizard: its pages choose the source and the table, Table then holds
    /// the rows read from it.
    /// </summary>
    public interface IDataProvider
    {
        /// <summary>
        /// Shown in the provider list; the export writer of the same format has the same title.
        /// </summary>
        string Title { get; }

        string Caption { get; }

        Image Icon { get; }

        bool CanUseProvider { get; }

        /// <summary>
        /// True once source and table are chosen, so that Table can be read.
        /// </summary>
        bool CanRetrieveData { get; }

        /// <summary>
        /// The page choosing the source (Name contains "Page1") and the one choosing the table (Name contains "Page2").
        /// </summary>
        List<WizardPage> PropertyPages { get; }

        /// <summary>
        /// The rows of the chosen table; null while CanRetrieveData is false.
        /// </summary>
        DataTable Table { get; }
    }
}
