using System;

namespace BriveVik.GeoCoder.Common.Export
{
    /// <summary>
    /// Flags which create / export tables are to export
    /// </summary>
    [Flags]
    public enum ExportOptions
    {
        /// <summary>
        /// nothing
        /// </summary>
        None = 0,
        /// <summary>
        /// Finished items
        /// </summary>
        Finished = 1,
        /// <summary>
        /// Unfinished items
        /// </summary>
        Unfinished = 2,
        /// <summary>
        /// Ambiguous items
        /// </summary>
        Ambiguous = 4,
        /// <summary>
        /// Statistic table
        /// </summary>
        Statistic = 8,
        /// <summary>
        /// Dropped items
        /// </summary>
        Dropped = 16,
        /// <summary>
        /// Not processed items
        /// </summary>
        NotProcessed = 32
    }
}
