/*
 * Holds one exclusion entry from the XML file. CheckForExclusion matches its Value against street
 * names, case-insensitively when UseLowerCase is set.
 */
namespace BriveVik.GeoCoder.Common.Preparation
{
    public class ExcludeItem
    {
        public ExcludeItem() { }

        public int ID { get; set; }

        public int CountryISO { get; set; }

        public string Country { get; set; }

        public bool UseLowerCase { get; set; }

        public string Value { get; set; }
    }
}
