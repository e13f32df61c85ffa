using System;
using BriveVik.GeoCoder.Common.Result;
using System.ComponentModel.Composition;
using BriveVik.GeoCoder.GeoCoderWebService.Model;

namespace BriveVik.GeoCoder.Common
{
    /// <summary>
    /// Description of IGeoCoder.
    /// </summary>
    public interface IGeoCoder
    {
        void Initialize();

        /// <summary>
        /// Rückgabe, ob für diesen Geocoder neue Daten im Targetmanager gesucht werden müssen, oder die alten Targetmanagerdaten ausreichen (Geocoder hat Postleitzahlen-/Ortsgenaues Searchengine-Zielmanager)
        /// </summary>
        bool IsGeoCoder { get; set; }

        GetCoordinatesResponse GetCoordinates(GetCoordinatesRequest request);
    }

    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class)]
    public class GeoCoderAttribute : ExportAttribute, IGeoCoderDescription
    {
        public GeoCoderAttribute(string name, string description)
            : base(typeof(IGeoCoder))
        {
            this.Name = name;
            this.Description = description;
        }

        public string Name { get; set; }
        public string Description { get; set; }
    }

    public interface IGeoCoderDescription
    {
        string Name { get; }
        string Description { get; }
    }
}
