namespace BriveVik.GeoCoder.Common
{
    /// <summary>
    /// Info-Objekt für die Geocoderabfragen (Providerabhängig)
    /// </summary>
    public class GeoCoderTransactionInfo
    {
        /// <summary>
        /// This count depends on the provider, and nothing here bounds it.
        /// </summary>
        public int AvalibleTransactions { get; set; }
    }
}
