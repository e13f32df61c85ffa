namespace BriveVik.GeoCoder.Common
{
    /// <summary>
    /// Transaktionsdaten für Geocodern speichern
    /// </summary>
    public class GeoCoderInfoData
    {
        /// <summary>
        /// Anzahl der zu verarbeitenden Datensätze (nach Ausschluss als erfolgreich verarbeitet ermittelten)
        /// </summary>
        public int ItemsToGeoCodeCount { get; set; }
    }
}
