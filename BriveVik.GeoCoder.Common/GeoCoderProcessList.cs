using System.Collections.Generic;
using System.Linq;
using BriveVik.GeoCoder.Common;
using BriveVik.GeoCoder.Common.Result;
namespace BriveVik.GeoCoder.Common
{
    /// <summary>
    /// Liste von Objekt
    /// </summary>
    public class GeoCoderProcessList
    {
        private GeoCoderItemCollection m_workItems;

        /// <summary>
        /// Liste aller Quellenobjekte
        /// </summary>
        public GeoCoderItemCollection WorkItems
        {
            get
            {
                return m_workItems;
            }
        }

        /// <summary>
        /// Konstruktor für die Geocoderliste
        /// </summary>
        public GeoCoderProcessList()
        {
            // WorkItems has no setter, so this one collection instance lasts as long as the
            // object.
            m_workItems = new GeoCoderItemCollection();
        }

        /// <summary>
        /// Liste von Datensätzen, die noch auzuwerten sind
        /// </summary>
        /// <returns></returns>
        public GeoCoderItemCollection GetUnfinishedItems()
        {
            var gcWorkItems = new GeoCoderItemCollection();
            // Each getter builds a new collection, so adding to or removing from the result never
            // changes WorkItems.
            var itms = WorkItems.Where(itm => itm.IsProcessed == false);
            gcWorkItems.AddRange(itms);
            return gcWorkItems;
        }

        /// <summary>
        /// Liste aller Datansätze, die nicht eindeutig identifiziert werden konnten
        /// </summary>
        /// <returns></returns>
        public GeoCoderItemCollection GetAmbiguousItems()
        {
            GeoCoderItemCollection gcWorkItems = new GeoCoderItemCollection();
            // The state-based lists only include processed items. Unprocessed items show up only
            // in GetUnfinishedItems, whatever their State is.
            var itms = WorkItems.Where(itm => itm.IsProcessed == true && itm.State == ResultState.AmbiguousMatch);
            gcWorkItems.AddRange(itms);
            return gcWorkItems;
        }

        /// <summary>
        /// Liste aller Datansätze, die nicht verarbeitet werden konnten
        /// </summary>
        /// <returns></returns>
        public GeoCoderItemCollection GetErrorItems()
        {
            GeoCoderItemCollection gcWorkItems = new GeoCoderItemCollection();
            // NoResult and NoGoodResult both count as errors.
            var itms = WorkItems.Where(itm => itm.IsProcessed == true && (itm.State == ResultState.NoResult ||
                itm.State == ResultState.NoGoodResult));
            gcWorkItems.AddRange(itms);
            return gcWorkItems;
        }

        /// <summary>
        /// Liste von Datensätzen, die erfolgreich geocodiert werden konnten
        /// </summary>
        /// <returns></returns>
        public GeoCoderItemCollection GetSuccessfullItems()
        {
            GeoCoderItemCollection gcWorkItems = new GeoCoderItemCollection();
            var itms = WorkItems.Where(itm => itm.IsProcessed == true && itm.State == ResultState.ExactMatch);
            gcWorkItems.AddRange(itms);
            return gcWorkItems;
        }

        /// <summary>
        /// Liste von Datensätzen, die nicht aufgelöst werden konnten
        /// </summary>
        /// <returns></returns>
        public GeoCoderItemCollection GetDroppedItems()
        {
            GeoCoderItemCollection gcWorkItems = new GeoCoderItemCollection();
            var itms = WorkItems.Where(itm => itm.IsProcessed == true && itm.State == ResultState.Dropped);
            gcWorkItems.AddRange(itms);
            return gcWorkItems;
        }

        /// <summary>
        /// Liste von Datensätzen, bei denen die Geocoderergebnisse noch nicht geratet wurden
        /// </summary>
        /// <returns></returns>
        public GeoCoderItemCollection GetUnratedItems()
        {
            GeoCoderItemCollection gcWorkItems = new GeoCoderItemCollection();
            // This filter ignores IsProcessed. An item with no results counts as unrated, as does
            // any item with at least one result whose HasRated is false.
            var itms = WorkItems.Where(itm => itm.Results.Count == 0 || itm.Results.Any(r => r.HasRated == false));
            gcWorkItems.AddRange(itms);
            return gcWorkItems;
        }

        /// <summary>
        /// Liste von Datensätzen, die nicht erfolgreich verarbeitet wurden
        /// </summary>
        /// <returns></returns>
        public GeoCoderItemCollection GetUnSuccessfullItems()
        {
            GeoCoderItemCollection gcWorkItems = new GeoCoderItemCollection();
            // This is a superset of the ambiguous, error and dropped lists: it takes every
            // processed item whose State is anything other than ExactMatch.
            var itms = WorkItems.Where(itm => itm.IsProcessed == true && itm.State != ResultState.ExactMatch);
            gcWorkItems.AddRange(itms);
            return gcWorkItems;
        }
    }
}
