/*
 * Signals an invalid import provider, with a default message or one given by the caller.
 */
using System;

namespace BriveVik.GeoCoder_CommandLine.Exceptions
{
    public class InvalidImportProvider : Exception
    {
        public InvalidImportProvider() : base("Ungültiger Importprovider")
        {

        }

        public InvalidImportProvider(string s) : base(s)
        {

        }
    }    
}
