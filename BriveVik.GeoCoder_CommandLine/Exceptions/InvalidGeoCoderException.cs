/*
 * Signals an invalid geocoder; as an ArgumentException, argument-error handlers catch it as well.
 */
using System;

namespace BriveVik.GeoCoder_CommandLine.Exceptions
{
    public class InvalidGeoCoderException : ArgumentException
    {
        public InvalidGeoCoderException() : base("Ungültiger Geocoder.")
        {

        }

        public InvalidGeoCoderException(string s) : base(s)
        {

        }

    }
}
