namespace BriveVik.GeoCoder.GeoCoderProcess
{
    /// <summary>
    /// Where the process stands: runs and geocoders, for the progress events.
    /// </summary>
    public class GeocodingInformation
    {
        public int MaxRun { get; set; }

        public string CurrentGeoCoderName { get; set; }

        public int CurrentGeoCoder { get; set; }

        public int MaxGeoCoder { get; set; }
    }
}
