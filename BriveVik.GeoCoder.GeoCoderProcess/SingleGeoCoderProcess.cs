/*
 * Implements the batch steps with one DynamicGeoCoderDefinition: geocoding, info data, finishing
 * and advancing all go to its CurrentGeoCoder. Filters run in WorkIndex order, and each item is
 * written to a BackupLogger that is created on first use with the filter names. Each FinishRun
 * disposes the logger before the geocoder finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BriveVik.GeoCoder.Common;
using BriveVik.GeoCoder.Common.Backup;
using BriveVik.GeoCoder.Common.EventArgs;
using BriveVik.GeoCoder.Common.Exceptions;
using BriveVik.GeoCoder.Common.Helper;
using BriveVik.GeoCoder.Common.Preparation;
using BriveVik.GeoCoder.Filter;

namespace BriveVik.GeoCoder.GeoCoderProcess
{
    public abstract class SingleGeoCoderProcess : GeoCoderProcess
    {
        public DynamicGeoCoderDefinition GeoCoderDefinition { get; private set; }

        protected SingleGeoCoderProcess()
            : base()
        {
            GeoCoderDefinition = new DynamicGeoCoderDefinition();
            Logger = new BackupLogger();
        }

        protected override async Task GeocodeAddress(GeoCoderItem item, bool useModifiedAddress)
        {
            await GeoCoderDefinition.CurrentGeoCoder.Process(item, useModifiedAddress);
        }

        protected override void SetGeocoderInfo(GeoCoderInfoData info)
        {
            GeoCoderDefinition.CurrentGeoCoder.SetInfoData(info);
        }

        protected override async Task FinishRun()
        {
            // LogAddress creates the logger again on the next step only when IsInitialized reports
            // false.
            Logger.Dispose();

            await GeoCoderDefinition.CurrentGeoCoder.Finish();
        }

        protected override bool NextGeoCoder(bool useFirstGeoCoder, out bool isGeoCoder)
        {
            return GeoCoderDefinition.NextGeoCoder(useFirstGeoCoder, out isGeoCoder);
        }

        protected override void FilterAddress(GeoCoderItem item)
        {
            // Filters run in ascending WorkIndex order; those with UseFilter off are skipped.
            foreach (KeyValuePair<string, IFilter> pair in FilterManager.Filter.OrderBy((v) => v.Value.WorkIndex))
            {
                if (pair.Value.UseFilter)
                {
                    pair.Value.Filter(item);
                }
            }
        }

        protected override void LogAddress(GeoCoderItem item)
        {
            if (!Logger.IsInitialized)
            {
                // Maps each filter's UniqueName to its Name; ToDictionary throws if two filters
                // share a UniqueName.
                Logger.Create(FilterManager.Filter.ToDictionary(k => k.Value.UniqueName, v => v.Value.Name));
            }

            Logger.Write(item);
        }

        protected override GeocodingInformation GetGeocodingInformation()
        {
            GeocodingInformation info = new GeocodingInformation();
            info.MaxRun = GeoCoderDefinition.MaximumOfRuns;
            info.CurrentGeoCoderName = GeoCoderDefinition.CurrentGeoCoder.Name;
            // CurrentGeoCoder is the key of the first entry that holds the current geocoder, plus
            // one; the total count becomes MaxGeoCoder for the progress event.
            var currentGeoCoder = GeoCoderDefinition.GeoCoders.Where(gc => gc.Value == GeoCoderDefinition.CurrentGeoCoder).Select(gc => gc.Key);
            info.CurrentGeoCoder = currentGeoCoder.FirstOrDefault() + 1;
            info.MaxGeoCoder = GeoCoderDefinition.GeoCoders.Count;

            return info;
        }

        protected override async Task<int> GetAvalibleTransactions()
        {
            // Only web geocoders report transactions; all others return -1, so ProcessAddresses
            // skips its transaction check.
            if (GeoCoderDefinition.CurrentGeoCoder is IGeoCoderWeb)
            {
                return ((await ((IGeoCoderWeb)GeoCoderDefinition.CurrentGeoCoder).GetTransactionInfo()).AvalibleTransactions);
            }
            else
            {
                return -1;
            }     
        }
    }
}
