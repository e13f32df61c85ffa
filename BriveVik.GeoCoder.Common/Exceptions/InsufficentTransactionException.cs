/*
 * Exception with a fixed German default message, or with a message supplied by the caller.
 */
using System;

namespace BriveVik.GeoCoder.Common.Exceptions
{
    public class InsufficentTransactionException : Exception
    {
        public InsufficentTransactionException()
            : base("Unzureichende Transactionen") { }

        public InsufficentTransactionException(string s)
            : base(s) { }
    }
}
