/*
 * Signals missing or invalid parameters; it derives from ArgumentException, so handlers for that
 * base type catch it.
 */
using System;

namespace BriveVik.GeoCoder_CommandLine.Exceptions
{
    public class InvalidParameterException : ArgumentException
    {
        public InvalidParameterException() : base("Ein oder mehrere Parameter fehlen.")
        {

        }

        public InvalidParameterException(string s) : base(s)
        {

        }
    }
}
