/*
 * Exception whose German default message says a required program is not installed and asks the
 * user to install it.
 */
using System;

namespace BriveVik.GeoCoder.Common.Exceptions
{
    public class MapPointNotFoundException : Exception
    {
        public MapPointNotFoundException()
            : base("Microsoft MapPoint ist nicht installiert!\nBitte installieren Sie Microsoft MapPoint um diesen GeoCoder verwenden zukönnen.") { }

        public MapPointNotFoundException(string s)
            : base(s) { }
    }
}
