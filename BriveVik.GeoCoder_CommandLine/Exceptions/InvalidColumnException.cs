/*
 * Signals an invalid column; as an ArgumentException it is also caught by handlers for that base
 * type.
 */
using System;

namespace BriveVik.GeoCoder_CommandLine.Exceptions
{
    public class InvalidColumnException : ArgumentException
    {
        public InvalidColumnException() : base("Die angegebene Spalte ist ungültig.")
        {

        }

        public InvalidColumnException(string s) : base(s)
        {

        }
    }
}
