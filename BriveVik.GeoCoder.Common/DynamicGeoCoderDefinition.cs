/*
 * Keeps a set of geocoders in a dictionary keyed 0, 1, 2… and a cursor index into it.
 * SetCurrentGeoCoder adds an unknown geocoder under the next key, or moves the cursor to an
 * existing one. NextGeoCoder moves the cursor to the first or next entry and reports whether it
 * landed on one. CurrentGeoCoder reads the entry at the cursor. Assigning GeoCoders resets the
 * cursor to 0.
 */
using System.Collections.Generic;
using System.Linq;

namespace BriveVik.GeoCoder.Common
{
    public class DynamicGeoCoderDefinition : GeoCoderDefinition
    {
        private Dictionary<int, IGeoCoder> m_GeoCoders;
        private IGeoCoder m_CurrentGeoCoder = null;
        /// <summary>
        /// Maximalanzahl der Wiederholungen
        /// </summary>
        private int m_MaximumOfRuns = 1;
        private int m_CurrentRun = 1;
        /// <summary>
        /// Cursor into GeoCoders. It is -1 until a dictionary is assigned or a geocoder is set, and
        /// after NextGeoCoder returns false it stays one past the last key.
        /// </summary>
        private int m_idxCurrentGeoCoder = -1;

        /// <summary>
        /// Maximalanzahl der Wiederholungen
        /// </summary>
        public int MaximumOfRuns
        {
            get
            {
                return m_MaximumOfRuns;
            }
            set
            {
                m_MaximumOfRuns = value;
            }
        }

        /// <summary>
        /// Aktueller Durchgang
        /// </summary>
        public int CurrentRun
        {
            get
            {
                return m_CurrentRun;
            }
            set
            {
                m_CurrentRun = value;
            }
        }

        /// <summary>
        /// Wird der Geocoder (noch) aktiv benutzt?
        /// </summary>
        public bool IsCurrentGeoCoder { get;private set;}

        /// <summary>
        /// Dictionary aller im Dynamischen Geocoder benutzten Geocoder
        /// </summary>
        public Dictionary<int, IGeoCoder> GeoCoders
        {
            get
            {
                if (m_GeoCoders == null)
                {
                    m_GeoCoders = new Dictionary<int, IGeoCoder>();
                }
                return m_GeoCoders;
            }
            set
            {
                m_GeoCoders = value;                
                m_idxCurrentGeoCoder = 0;

            }
        }

        /// <summary>
        /// Aktueller Geocoder
        /// </summary>
        public new IGeoCoder CurrentGeoCoder
        {
            // Looks the cursor up directly, so the dictionary indexer throws KeyNotFoundException
            // while the cursor is -1 or past the end. Call NextGeoCoder(true, …) or
            // SetCurrentGeoCoder first.
            get
            {
                m_CurrentGeoCoder = GeoCoders[m_idxCurrentGeoCoder];
                return m_CurrentGeoCoder;
            }

            private set
            {
                m_CurrentGeoCoder = value;
                if (!GeoCoders.ContainsValue(value))
                {
                    // The new key is Count, which is the next free key while keys run 0..Count-1;
                    // if Count is already a key, Add throws ArgumentException. Example: with keys
                    // 0 and 1, a new geocoder goes to key 2 and the cursor becomes 2.
                    m_idxCurrentGeoCoder = GeoCoders.Count;
                    GeoCoders.Add(GeoCoders.Count, value);
                    return;
                }

                // Takes the key of the first matching entry in enumeration order.
                var currentGeoCoders = GeoCoders.Where(gc => gc.Value == value);
                m_idxCurrentGeoCoder = currentGeoCoders.FirstOrDefault().Key;
            }
        }

        /// <summary>
        /// Setzt einen neuen (Einzel-)Geocoder
        /// </summary>
        /// <param name="iGeoCoder"></param>
        public void SetCurrentGeoCoder(IGeoCoder iGeoCoder)
        {
            CurrentGeoCoder = iGeoCoder;
        }
        /// <summary>
        /// Geht zum nächsten Geocoder im Dynamischen Geocoder
        /// </summary>
        /// <param name="useFirstGeoCoder"></param>
        /// <param name="isGeoCoder"></param>
        /// <returns></returns>
        public bool NextGeoCoder(bool useFirstGeoCoder, out bool isGeoCoder)
        {
            if (useFirstGeoCoder)
            {
                m_idxCurrentGeoCoder = 0;
            }
            else
            {
                m_idxCurrentGeoCoder++;
            }

            isGeoCoder = false;
            // Example: three geocoders, cursor 2, useFirstGeoCoder false gives cursor 3 ≥ Count,
            // so this returns false with isGeoCoder false and leaves the cursor at 3.
            if (m_idxCurrentGeoCoder >= GeoCoders.Count || m_idxCurrentGeoCoder == -1)
            {
                // Abbruch
                return false;
            }

            if (!GeoCoders.ContainsKey(m_idxCurrentGeoCoder))
            {
                return false;
            }

            isGeoCoder = CurrentGeoCoder.IsGeoCoder;
            return true;
        }
    }
}
