/*
 * Holds one postal address: a City and a Street object, which the constructor always creates, plus
 * ZIP, province and country data. Clone builds an independent copy whose City and Street are new
 * objects with freshly computed tokens.
 */
using System;

namespace BriveVik.GeoCoder.Common.Address
{
    public class Address : MarshalByRefObject
    {
        public Address()
        {
            this.City = new City();
            this.Street = new Street();
        }

        public object Key { get; set; }

        public Street Street { get; set; }

        public string ZIP { get; set; }

        public string OriginalZIP { get; set; }

        public City City { get; set; }

        public string Province { get; set; }

        public int CountryISO { get; set; }

        public string CountryName { get; set; }

        /// <summary>
        /// Copies City and Street field by field into new objects, so renaming the clone leaves the
        /// source untouched. Tokens are then rebuilt from the copied names rather than shared with
        /// the source. Key is assigned as is, so both addresses refer to the same key object.
        /// </summary>
        public Address Clone()
        {
            Address clone = new Address();

            clone.City = new City();
            clone.City.EqualInPercentage = City.EqualInPercentage;
            clone.City.Name = City.Name;
            clone.City.Normalized = City.Normalized;
            clone.City.SetTokens();

            clone.Street = new Street();
            clone.Street.EqualInPercentage = Street.EqualInPercentage;
            clone.Street.Housenumber = Street.Housenumber;
            clone.Street.Name = Street.Name;
            clone.Street.Normalized = Street.Normalized;
            clone.Street.Original = Street.Original;
            clone.Street.SetTokens();
            clone.Street.SetHousnumberTokens();

            clone.CountryISO = CountryISO;
            clone.CountryName = CountryName;
            clone.Key = Key;
            clone.Province = Province;
            clone.ZIP = ZIP;
            clone.OriginalZIP = OriginalZIP;

            return clone;
        }
    }
}
