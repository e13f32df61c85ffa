/*
 * Builds a geocoding process whose providers come from the application's current selection. The
 * constructor resolves each selected entry to a provider, keyed by its position in the selection,
 * then switches the definition to the first usable one.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using BriveVik.GeoCoder.Common;
using BriveVik.GeoCoder.Filter;
using BriveVik.GeoCoder.GeoCoderProcess;
using BriveVik.DataWriter;

namespace BriveVik.GeoCoder.Engine
{
    public class DynamicGeoCoderProcess : SingleGeoCoderProcess
    {
        public DynamicGeoCoderProcess()
        {
            // A new dictionary replaces whatever GeoCoders held, so only the current selection
            // counts.
            this.GeoCoderDefinition.GeoCoders = new Dictionary<int, IGeoCoder>();
            for (int index = 0; index < GeoCoderApplication.Current.GeoCoderManager.SelectedGeoCoder.Count; index++)
            {
                IGeoCoder geocoder = GeoCoderApplication.Current.GeoCoderManager.GetGeoProvider(GeoCoderApplication.Current.GeoCoderManager.SelectedGeoCoder[index]);
                if (geocoder != null)
                {
                    // Keys are selection indexes, so skipped entries leave gaps: if entry 1
                    // resolves to null, the keys are 0 and 2.
                    this.GeoCoderDefinition.GeoCoders.Add(index, geocoder);
                }
            }
            bool isGeoCoder;
            // Switches to the first usable provider; if none was found, isGeoCoder comes back false
            // and IsGeoCoder blocks the run.
            this.GeoCoderDefinition.NextGeoCoder(true,out isGeoCoder);
            this.IsGeoCoder = isGeoCoder;
        }
    }
}
