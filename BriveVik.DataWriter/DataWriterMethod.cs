namespace BriveVik.DataWriter
{
    /// <summary>
    /// How a writer puts a table into the target.
    /// </summary>
    public enum DataWriterMethod
    {
        /// <summary>Export into new tables.</summary>
        None,
        /// <summary>Update the rows of the source table by its primary key.</summary>
        Update,
        /// <summary>The combined export of the successful items.</summary>
        Replace,
        /// <summary>Excel: insert into a new sheet, the export into new tables (None).</summary>
        Insert = None,
        /// <summary>Access: create a new table, the export into new tables (None).</summary>
        DetailsCreateNew = None,
    }
}
