/*
 * Exception for internal failures, with a fixed default message or a caller-supplied one.
 */
namespace BriveVik.GeoCoder_CommandLine.Exceptions
{
    public class InternalError : System.Exception
    {
        public InternalError() : base("Interner Fehler")
        {

        }

        public InternalError(string s) : base(s)
        {

        }
    }
}
