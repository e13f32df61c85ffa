/*
 * Holds progress counters for a geocoding run. As a MarshalByRefObject it is used across
 * application domains through a proxy, and Clone gives a separate local copy.
 */
using System;
namespace BriveVik.GeoCoder.Common
{
    /// <summary>
    /// Statistikklasse für den Fortschritt bei der GEocodierung
    /// </summary>
    public class GeoCoderProcessStatistic : MarshalByRefObject, ICloneable
    {
        public int AddressProcessed { get; set; }
        public int AddressCount { get; set; }
        public int GoodResults { get; set; }
        public int AmbiguousResults { get; set; }
        public int ConflictResolutiuonResults { get; set; }
        public int ErrorResults { get; set; }
        public int DroppedResults { get; set; }
        public int NotProcessed { get; set; }

        /// <summary>
        /// Copies all eight counters into a new instance; they are ints, so later updates to the
        /// original don't change the copy. A counter added to the class must also be copied here,
        /// or the clone leaves it at 0.
        /// </summary>
        public Object Clone()
        {
            GeoCoderProcessStatistic clonedProcessStatistic = new GeoCoderProcessStatistic();
            clonedProcessStatistic.AddressProcessed = this.AddressProcessed;
            clonedProcessStatistic.AddressCount = this.AddressCount;
            clonedProcessStatistic.GoodResults = this.GoodResults;
            clonedProcessStatistic.AmbiguousResults = this.AmbiguousResults;
            clonedProcessStatistic.ErrorResults = this.ErrorResults;
            clonedProcessStatistic.ConflictResolutiuonResults = this.ConflictResolutiuonResults;
            clonedProcessStatistic.DroppedResults = this.DroppedResults;
            clonedProcessStatistic.NotProcessed = this.NotProcessed;
            return clonedProcessStatistic;
        }
    }
}
