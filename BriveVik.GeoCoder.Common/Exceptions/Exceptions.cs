using System;

namespace BriveVik.GeoCoder.Common.Exceptions
{
    /// <summary>
    /// Exception for data export actions
    /// </summary>
    public class DataExportException : Exception
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public DataExportException() : base("Fehler beim Exportieren von Adressen.")
        {
        }

        /// <summary>
        /// Constructor with message
        /// </summary>
        /// <param name="s">message</param>
        public DataExportException(string s) : base(s)
        {
        }

        /// <summary>
        /// Constructor with message and inner exception
        /// </summary>
        /// <param name="s">message</param>
        /// <param name="i">exception</param>
        public DataExportException(string s, Exception i) : base(s, i)
        { }
    }


    /// <summary>
    /// Exception for data actions
    /// </summary>
    public class InvalidCreationException : Exception
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public InvalidCreationException() : base("Fehler beim Erstellen der DataTable.")
        { }

        /// <summary>
        /// Constructor with message
        /// </summary>
        /// <param name="s">message</param>
        public InvalidCreationException(string s) : base(s)
        { }

        /// <summary>
        /// Constructor with message and inner exception
        /// </summary>
        /// <param name="s">message</param>
        /// <param name="i">exception</param>
        public InvalidCreationException(string s, Exception i) : base(s, i)
        { }
    }
}
