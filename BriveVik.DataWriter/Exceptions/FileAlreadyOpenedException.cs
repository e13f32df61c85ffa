using System;

namespace BriveVik.DataWriter.Exceptions
{
    /// <summary>
    /// The export file is held open by another program.
    /// </summary>
    public class FileAlreadyOpenedException : Exception
    {
        public FileAlreadyOpenedException(string message)
            : base(message)
        {
        }
    }
}
