/*
 * Plain data classes into which a geocoding response is deserialized. A SearchResponse holds a
 * ResponseType whose View list holds result lists. Each SearchResultType carries a match level, a
 * match type and a LocationType with display and navigation coordinates and an AddressType.
 * AdditionalData is a list of key/value objects rather than a dictionary.
 */
using System.Collections.Generic;

namespace BriveVik.GeoCoder.GeoCoderWebService.Model.Here
{
    // Answer of the geocoding web service in the shape of the HERE Geocoder API 6.2
    // (Response.View[].Result[].Location.Address); only the members HereGeoCoder reads.
    public class SearchResponse
    {
        public ResponseType Response { get; set; }
    }

    public class ResponseType
    {
        public List<SearchResultsViewType> View { get; set; }
    }

    public class SearchResultsViewType
    {
        public List<SearchResultType> Result { get; set; }
    }

    public class SearchResultType
    {
        public string MatchLevel { get; set; }

        public string MatchType { get; set; }

        public LocationType Location { get; set; }
    }

    public class LocationType
    {
        public GeoCoordinateType DisplayPosition { get; set; }

        public List<GeoCoordinateType> NavigationPosition { get; set; }

        public AddressType Address { get; set; }
    }

    public class GeoCoordinateType
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public class AddressType
    {
        public string Street { get; set; }

        public string HouseNumber { get; set; }

        public string PostalCode { get; set; }

        public string City { get; set; }

        public string District { get; set; }

        public string Country { get; set; }

        public List<KeyValuePair> AdditionalData { get; set; }
    }

    public class KeyValuePair
    {
        /// <summary>
        /// These two members alone use lower-case names, so they bind only where the incoming field
        /// names map to key and value.
        /// </summary>
        public string key { get; set; }

        public string value { get; set; }
    }
}
