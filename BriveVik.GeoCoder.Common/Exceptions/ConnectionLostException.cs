/*
 * Exception with a fixed German default message or a caller-supplied message.
 */
using System;

namespace BriveVik.GeoCoder.Common.Exceptions
{
    public class ConnectionLostException : Exception
    {
        public ConnectionLostException()
            : base("Verbindung verloren") { }

        public ConnectionLostException(string s)
            : base(s) { }
    }
}
