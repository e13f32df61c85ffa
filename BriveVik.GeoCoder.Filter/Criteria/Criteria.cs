/*
 * Five AddressFilter subclasses, each fixing its index, name, rating key, description, default
 * weight and on/off state, and choosing which part of an address AddressFilter.Filter compares.
 * The default weights are 0, 25, 25, 30 and 20, so the four criteria switched on start at a total
 * of 100.
 */
namespace BriveVik.GeoCoder.Filter
{
    // The five rating criteria; their UniqueNames are the rating keys Export.cs knows, their order
    // is the order of the rating columns of the BackupLogger.

    /// <summary>
    /// Country: no weight on the criteria page and not saved, so it starts switched off.
    /// </summary>
    [Filter("Land", "Vergleicht das Land des Ergebnisses mit dem der Adresse.")]
    public class CountryFilter : AddressFilter
    {
        /// <summary>
        /// A weight of 0 and false for useFilter keep the country out of the rating until it is
        /// switched on.
        /// </summary>
        public CountryFilter()
            : base(0, "Land", "145478e8-8a57-4228-8bd4-f15533b02b2a", "Vergleicht das Land des Ergebnisses mit dem der Adresse.", 0, false)
        {
        }

        protected override string GetValue(Common.Address.Address address)
        {
            // The numeric country code is compared as text, so 276 on both sides gives the full
            // match rating.
            return address.CountryISO.ToString();
        }
    }

    [Filter("Postleitzahl", "Vergleicht die Postleitzahl des Ergebnisses mit der der Adresse.")]
    public class ZipFilter : AddressFilter
    {
        public ZipFilter()
            : base(1, "Postleitzahl", "10ccc88b-2d0b-45f8-be75-52c6a3f04dda", "Vergleicht die Postleitzahl des Ergebnisses mit der der Adresse.", 25, true)
        {
        }

        protected override string GetValue(Common.Address.Address address)
        {
            // A missing ZIP becomes "" in Filter, so an input and a result that both lack a ZIP
            // count as a match.
            return address.ZIP;
        }
    }

    [Filter("Ort", "Vergleicht den Ort des Ergebnisses mit dem der Adresse.")]
    public class CityFilter : AddressFilter
    {
        public CityFilter()
            : base(2, "Ort", "3636ce5a-146a-4d66-834a-4bbaeede3643", "Vergleicht den Ort des Ergebnisses mit dem der Adresse.", 25, true)
        {
        }

        protected override string GetValue(Common.Address.Address address)
        {
            return address.City.Name;
        }
    }

    [Filter("Straße", "Vergleicht die Straße des Ergebnisses mit der der Adresse.")]
    public class StreetFilter : AddressFilter
    {
        public StreetFilter()
            : base(3, "Straße", "f7c5522b-4f7b-450c-beec-f931fdcd0bb7", "Vergleicht die Straße des Ergebnisses mit der der Adresse.", 30, true)
        {
        }

        protected override string GetValue(Common.Address.Address address)
        {
            return address.Street.Name;
        }
    }

    [Filter("Hausnummer", "Vergleicht die Hausnummer des Ergebnisses mit der der Adresse.")]
    public class HousenumberFilter : AddressFilter
    {
        public HousenumberFilter()
            : base(4, "Hausnummer", "1af7bf8f-bae3-4463-b6aa-80f1b0794d10", "Vergleicht die Hausnummer des Ergebnisses mit der der Adresse.", 20, true)
        {
        }

        protected override string GetValue(Common.Address.Address address)
        {
            // Number and extension are joined before the comparison, so "12" plus "a" equals a
            // result's "12A", since case is ignored.
            return address.Street.Housenumber + address.Street.HousenumberExtension;
        }
    }
}
