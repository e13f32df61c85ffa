/*
 * Event data carrying one GeoCoderItem. Empty hides EventArgs.Empty and returns a new instance on
 * every read.
 */
using System;

namespace BriveVik.GeoCoder.Common.EventArgs
{
    public class ProgressEventArgs : System.EventArgs
    {
        public new static ProgressEventArgs Empty
        {
            get
            {
                return new ProgressEventArgs();
            }
        }

        public GeoCoderItem Item { get; set; }
    }
}
