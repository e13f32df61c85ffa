/*
 * Cancelable event data that carries a single GeoCoderItem to handlers.
 */
using System;
using System.ComponentModel;

namespace BriveVik.GeoCoder.Common.EventArgs
{
    public class ProcessGeoCoderItemEventArgs : CancelEventArgs
    {
        public GeoCoderItem Item { get; set; }
    }
}
