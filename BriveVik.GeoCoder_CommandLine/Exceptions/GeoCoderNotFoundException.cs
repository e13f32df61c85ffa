using System;

namespace BriveVik.GeoCoder_CommandLine.Exceptions
{
    /// <summary>
    /// Im Verzeichnis des Programmes sind keine Geocoder-Plugins vorhanden.
    /// </summary>
    public class GeoCoderNotFoundException : ArgumentException
    {
        /// <summary>
        /// Derives from ArgumentException, so handlers for argument errors also catch a
        /// missing-provider failure.
        /// </summary>
        public GeoCoderNotFoundException() : base("Im Basisverzeichnis sind keine Geocoder-Provider vorhanden.")
        {

        }

        public GeoCoderNotFoundException(string s) : base(s)
        {

        }

    }
}
