using System.Collections.Generic;
using BriveVik.GeoCoder.Common.Result;

namespace BriveVik.GeoCoder.Common
{
    /// <summary>
    /// One address to geocode together with the results the geocoders returned for it.
    /// </summary>
    public class GeoCoderItem
    {
        public GeoCoderItem()
            : this(new Address.Address())
        {
        }

        public GeoCoderItem(Address.Address address)
        {
            Address = address;
            ModifiedAddress = new Address.Address();
            Results = new List<Result.Result>();
        }

        public Address.Address Address { get; set; }

        /// <summary>
        /// The prepared address used from the second run on (see IsModified).
        /// </summary>
        public Address.Address ModifiedAddress { get; set; }

        public List<Result.Result> Results { get; private set; }

        /// <summary>
        /// The state the geocoder reported for its last request.
        /// </summary>
        public ResultState GeocoderState { get; set; }

        /// <summary>
        /// Computed from the results as the rating left them: a result chosen in the conflict
        /// resolution counts as exact, several results are the candidates that all fell under the
        /// threshold, a single result is dropped when the rating dropped it.
        /// </summary>
        public ResultState State
        {
            get
            {
                if (Results.Count == 0)
                {
                    return ResultState.NoResult;
                }
                if (IsResultByConflictResolution)
                {
                    return ResultState.ExactMatch;
                }
                if (Results.Count > 1)
                {
                    return ResultState.AmbiguousMatch;
                }
                return Results[0].IsDropped ? ResultState.Dropped : ResultState.ExactMatch;
            }
        }

        public bool IsProcessed { get; set; }

        public bool IsModified { get; set; }

        public bool IsProcessedByResolution { get; set; }

        public bool IsResultByConflictResolution { get; set; }

        public bool IsExcluded { get; set; }

        public int Runs { get; set; }

        /// <summary>
        /// The copy has its own result list (the results themselves are shared), so clearing it
        /// leaves this item untouched; the addresses are shared, geocoders only read them.
        /// </summary>
        public GeoCoderItem Clone()
        {
            GeoCoderItem clone = new GeoCoderItem(Address);
            clone.Override(this);
            return clone;
        }

        /// <summary>
        /// Takes over the state of the given item (the processed copy).
        /// </summary>
        public void Override(GeoCoderItem item)
        {
            Address = item.Address;
            ModifiedAddress = item.ModifiedAddress;
            Results = new List<Result.Result>(item.Results);
            GeocoderState = item.GeocoderState;
            IsProcessed = item.IsProcessed;
            IsModified = item.IsModified;
            IsProcessedByResolution = item.IsProcessedByResolution;
            IsResultByConflictResolution = item.IsResultByConflictResolution;
            IsExcluded = item.IsExcluded;
            Runs = item.Runs;
        }
    }
}
