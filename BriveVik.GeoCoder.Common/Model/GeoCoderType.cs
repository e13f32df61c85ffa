namespace BriveVik.GeoCoder.GeoCoderWebService.Model.DataObjects
{
    /// <summary>
    /// Geocoder of the geocoding web service a job or a request volume belongs to.
    /// </summary>
    public enum GeoCoderType
    {
        HereOnline
    }
}
