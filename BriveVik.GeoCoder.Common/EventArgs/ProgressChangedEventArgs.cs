/*
 * Event data reporting progress as current and maximum run counts, current and maximum geocoder
 * counts, an action text and a geocoder name.
 */
using System;

namespace BriveVik.GeoCoder.Common.EventArgs
{
    public class ProgressChangedEventArgs : System.EventArgs
    {
        public string Action { get; set; }

        public int CurrentRun { get; set; }

        public int MaxRun { get; set; }

        public int MaxGeoCoder { get; set; }

        public int CurrentGeoCoder { get; set; }

        public string CurrentGeoCoderName { get; set; }
    }
}
