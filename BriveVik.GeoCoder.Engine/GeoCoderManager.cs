using System;
using System.Collections.Generic;
using System.Linq;
using BriveVik.GeoCoder.Common;

namespace BriveVik.GeoCoder.Engine
{
    /// <summary>
    /// Holds the geocoders found by the plug-in loader, keyed by their UniqueName, and the keys
    /// the user selected, in the order they run.
    /// </summary>
    public class GeoCoderManager
    {
        private Dictionary<string, IGeoCoder> m_GeoProviders = new Dictionary<string, IGeoCoder>();
        private List<string> m_SelectedGeoCoder = new List<string>();

        public Dictionary<string, IGeoCoder> GeoProviders
        {
            get { return m_GeoProviders; }
        }

        public List<string> SelectedGeoCoder
        {
            get { return m_SelectedGeoCoder; }
        }

        public void Initialize(IEnumerable<Lazy<IGeoCoder, IGeoCoderDescription>> geoCoder)
        {
            m_GeoProviders.Clear();
            foreach (Lazy<IGeoCoder, IGeoCoderDescription> item in geoCoder)
            {
                m_GeoProviders[item.Value.UniqueName] = item.Value;
            }
        }

        /// <summary>
        /// Null for an unknown key.
        /// </summary>
        public IGeoCoder GetGeoProvider(string uniqueName)
        {
            IGeoCoder geoCoder;
            m_GeoProviders.TryGetValue(uniqueName, out geoCoder);
            return geoCoder;
        }

        /// <summary>
        /// The first selected key that belongs to a loaded geocoder, else "". The flag is false at
        /// every call site and does not change the answer.
        /// </summary>
        public string GetCurrentGeoCoder(bool reverse)
        {
            return m_SelectedGeoCoder.FirstOrDefault(key => m_GeoProviders.ContainsKey(key)) ?? "";
        }

        public void InitializeGeocoder(string uniqueName)
        {
            GetGeoProvider(uniqueName).Initialize();
        }

        public Dictionary<string, string> GetGeoProviderDescriptions()
        {
            return m_GeoProviders.ToDictionary(pair => pair.Key, pair => pair.Value.Description);
        }

        /// <summary>
        /// Names of the selected geocoders in their order, for the trace and the statistic table.
        /// </summary>
        public override string ToString()
        {
            return string.Join(", ", m_SelectedGeoCoder.Select(key => GetGeoProvider(key)?.Name ?? key));
        }
    }
}
