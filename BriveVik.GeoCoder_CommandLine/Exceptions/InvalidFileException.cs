/*
 * Signals a wrong file; it derives from IOException, so I/O error handlers catch it too.
 */
namespace BriveVik.GeoCoder_CommandLine.Exceptions
{
    public class InvalidFileException : System.IO.IOException
    {
        public InvalidFileException() : base("Falsche Datei.")
        {

        }

        public InvalidFileException(string s) : base(s)
        {

        }
    }
}
