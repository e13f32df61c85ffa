namespace BriveVik.GeoCoder.Common.Result
{
    /// <summary>
    /// Enumeration with possible level of results. Defaul is unknown.
    /// </summary>
    public enum ResultQuality
    {
        /// <summary>
        /// Undefined, Result is unknown
        /// <remarks>
        /// This result ignores result evaluation.
        /// You should use this, when default evaluation fails.
        /// </remarks>
        /// </summary>
        Default = -1,


        /// <summary>
        /// Streetaddress, Housenumber level. 
        /// <remarks>
        /// This is the most precise result possible
        /// </remarks>
        /// </summary>
        StreetAddress = 7,

        /// <summary>
        /// The result is on zip level.
        /// </summary>
        Zip = 12,

        /// <summary>
        /// The result is a city level
        /// </summary>
        City = 8,

        /// <summary>
        /// The result is a country level
        /// </summary>
        Country = 19,

        /// <summary>
        /// The result is a territory level
        /// </summary>
        Territory = 4,

        /// <summary>
        /// The result is a region level
        /// </summary>
        Region = 18,

        /// <summary>
        /// The result is lat lon
        /// </summary>
        LatLon = 5
    }
}
