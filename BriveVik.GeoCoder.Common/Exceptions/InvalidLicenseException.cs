/*
 * Exception with a fixed German default message or a caller-supplied message.
 */
using System;

namespace BriveVik.GeoCoder.Common.Exceptions
{
    public class InvalidLicenseException : Exception
    {
        public InvalidLicenseException()
            : base("Ungültige Lizenz") { }

        public InvalidLicenseException(string s)
            : base(s) { }
    }
}
