using System.Drawing;

namespace BriveVik.GeoCoder.Common.Controls.GeoCoderConfiguration
{
    /// <summary>
    /// One geocoder in the GeoCoderConfigurationWizard.
    /// </summary>
    public class GeoCoderConfigurationItem
    {
        public string GeoCoderName { get; set; }

        /// <summary>
        /// False for a provider that only enriches data and must not come first.
        /// </summary>
        public bool IsGeoCoder { get; set; }

        public Image Image { get; set; }
    }
}
