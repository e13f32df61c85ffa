/*
 * Signals an invalid export provider, with a default message or one given by the caller.
 */
using System;

namespace BriveVik.GeoCoder_CommandLine.Exceptions
{
    public class InvalidExportProvider : Exception
    {
        public InvalidExportProvider() : base("Ungültiger Exportprovider.")
        {

        }

        public InvalidExportProvider(string s) : base(s)
        {

        }
    }

    
}
