/*
 * Geocodes each item with two services held as GeoCoderDefinition properties: every item goes to
 * MapPointGeoCoder's current geocoder, and BingGeoCoder's is called only when that first pass
 * leaves more than one result.
 */
using System.Threading.Tasks;
using BriveVik.GeoCoder.Common;
using BriveVik.GeoCoder.Common.Address;

namespace BriveVik.GeoCoder.GeoCoderProcess
{
    public abstract class DoubleGeoCoderProcess : GeoCoderProcess
    {
        public GeoCoderDefinition MapPointGeoCoder { get; set; }

        public GeoCoderDefinition BingGeoCoder { get; set; }

        /// <summary>
        /// The two abstract factory overrides run before the derived class's constructor body, so
        /// they cannot rely on anything that body sets.
        /// </summary>
        protected DoubleGeoCoderProcess()
            : base()
        {
            MapPointGeoCoder = CreateGeoCoderDefinitionForMapPoint();
            BingGeoCoder = CreateGeoCoderDefinitionForBing();
        }

        protected abstract GeoCoderDefinition CreateGeoCoderDefinitionForMapPoint();

        protected abstract GeoCoderDefinition CreateGeoCoderDefinitionForBing();

        protected override Task GeocodeAddress(GeoCoderItem item, bool useModifiedAddress)
        {
            // The second service writes into the same item the first one just filled and sees its
            // results.
            MapPointGeoCoder.CurrentGeoCoder.Process(item, useModifiedAddress);

            // One result or none stops here; for example, 3 ambiguous results trigger the second
            // call.
            if (item.Results.Count > 1)
            {
                BingGeoCoder.CurrentGeoCoder.Process(item, useModifiedAddress);
            }
          
            return Task.FromResult(0);
        }

        private void GeocodeSync(GeoCoderItem item, bool useModifiedAddress)
        {
        }
    }
}
