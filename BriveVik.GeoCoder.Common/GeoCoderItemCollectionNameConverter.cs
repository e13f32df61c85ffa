/*
 * Passes the base converter two parallel arrays: the six GeoCoderItemCollectionNames values, and
 * six texts read from the application settings. Both are listed in the same order, Finished,
 * Ambiguous, Unfinished, Dropped, Statistic and NotProcessed, so a new value must be added to both
 * arrays at the same position.
 */
using BriveVik.Common.TypeConverter;

namespace BriveVik.GeoCoder.Common
{
    public class GeoCoderItemCollectionNameConverter : KlartextTypeConverter
    {
        public GeoCoderItemCollectionNameConverter() : base(new object[] { GeoCoderItemCollectionNames.Finished, GeoCoderItemCollectionNames.Ambiguous, GeoCoderItemCollectionNames.Unfinished, GeoCoderItemCollectionNames.Dropped, GeoCoderItemCollectionNames.Statistic, GeoCoderItemCollectionNames.NotProcessed }, new string[] { Properties.Settings.Default.collectionFinished, Properties.Settings.Default.collectionAmbiguous, Properties.Settings.Default.collectionUnfinished, Properties.Settings.Default.collectionDropped, Properties.Settings.Default.collectionStatistic, Properties.Settings.Default.collectionNotProcessed })
        { }
    }
}
