/*
 * Tests the geocoding core through its public API. Small helpers build German addresses and rated
 * results, and a fresh FilterManager with its weight controls. The rating tests run the criteria
 * over a GeoCoderItem, then check which candidates CompareAddresses keeps and which ResultState
 * follows. Further tests cover saving and loading the criteria settings, shifting weights when a
 * criterion is switched off, and the address preparation and country data read from the program
 * folder. A subclassed SingleGeoCoderProcess drives an in-memory IGeoCoder through several runs,
 * and the tests check item states, run counts and the statistic.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.GeoCoder.Common;
using BriveVik.GeoCoder.Common.Address;
using BriveVik.GeoCoder.Common.Controls.GeoCoderConfiguration;
using BriveVik.GeoCoder.Common.Country;
using BriveVik.GeoCoder.Common.Preparation;
using BriveVik.GeoCoder.Common.Result;
using BriveVik.GeoCoder.Filter;
using BriveVik.GeoCoder.GeoCoderProcess;
using Xunit;

namespace ZenleVex.Tests
{
    /// <summary>
    /// Geocoding core: rating criteria with the FilterManager, the process, and the data files
    /// shipped beside the program (run from the output folder, Application.StartupPath).
    /// </summary>
    public class CoreTests
    {
        /// <summary>
        /// Builds an address with country code 276, the code MatchCountry returns for "Deutschland"
        /// further down. Street and City are filled in place, so a new Address must already carry
        /// both objects.
        /// </summary>
        static Address Addr(string street, string number, string zip, string city)
        {
            var a = new Address { ZIP = zip, CountryISO = 276 };
            a.Street.Name = street;
            a.Street.Housenumber = number;
            a.City.Name = city;
            return a;
        }

        /// <summary>
        /// Wraps an address as a result candidate with no rating yet; FullRatingPercent only gets a
        /// value once the criteria have run over the item holding it.
        /// </summary>
        static Result Res(string street, string number, string zip, string city) => new Result { Address = Addr(street, number, zip, city) };

        // Fresh criteria (the loaded ones are shared by every process), with their weight controls
        // built as the criteria page does.
        static FilterManager NewManager()
        {
            // The criteria are passed in a different order than the Values order the tests rely
            // on, which is Land, Postleitzahl, Ort, Straße, Hausnummer, as the weight list checked
            // in FilterSettingsRoundTripAndFileWithoutCriteria shows.
            var manager = new FilterManager();
            manager.Initialize(new IFilter[] { new HousenumberFilter(), new CountryFilter(), new ZipFilter(), new CityFilter(), new StreetFilter() });
            // Building the weight control here matters later: RestoreValues goes back to the
            // weight held when the control was built, which is 25 for Postleitzahl, not a value
            // read in afterwards.
            foreach (var f in manager.Filter.Values)
                f.GetPercentageControl();
            return manager;
        }

        /// <summary>
        /// Reads the "percentage" parameter. On a fresh manager the tests expect Land 0,
        /// Postleitzahl 25, Ort 25, Straße 30 and Hausnummer 20, which add up to 100.
        /// </summary>
        static int Weight(FilterManager m, string name) => m.Filter[name].GetFilterParameter("percentage");

        [Fact]
        public void LoaderFindsCriteriaAndGeoCoder()
        {
            var manager = new FilterManager();
            // These are the loaded criteria that every process shares, so the manager is disposed
            // at the end to unhook it from them.
            manager.Initialize(LibLoader.Current.Filter);

            Assert.Equal(new[] { "Land", "Postleitzahl", "Ort", "Straße", "Hausnummer" }, manager.Filter.Keys);
            // Only criteria with UseFilter set count towards the 100.
            Assert.Equal(100, manager.Filter.Values.Where(f => f.UseFilter).Sum(f => f.GetFilterParameter("percentage")));
            Assert.Contains(LibLoader.Current.GeoCoder, l => l.Metadata.Name == "HERE (Online)" && l.Value.IsGeoCoder);
            manager.Dispose();
        }

        [Fact]
        public void OrderPageMovesGeoCoderAndGivesKeys()
        {
            LibLoader.Current.Initialize();
            var wizard = new GeoCoderConfigurationWizard();
            using (var form = new Form())
            {
                form.Controls.Add(wizard);
                // Button.PerformClick raises Click only when the button can be selected, which
                // needs it visible, so the form is shown before the click further down.
                form.Show();
                wizard.Insert(new GeoCoderConfigurationItem { GeoCoderName = "Anreicherung", IsGeoCoder = false });
                wizard.Insert(new GeoCoderConfigurationItem { GeoCoderName = "HERE (Online)", IsGeoCoder = true });
                // Adding the same enrichment name a second time does not give a second entry: the
                // sorted list checked below has only two elements.
                wizard.Insert(new GeoCoderConfigurationItem { GeoCoderName = "Anreicherung", IsGeoCoder = false });
                // Until the move, the first inserted entry, which is not a geocoder, stays at
                // index 0.
                Assert.False(wizard.Items[0].IsGeoCoder);

                // The last inserted geocoder is selected; moving it up puts it first.
                wizard.Controls.OfType<Panel>().Single().Controls.OfType<Button>().First(b => b.Text == "Nach oben").PerformClick();
                Assert.True(wizard.Items[0].IsGeoCoder);
                // After the move the geocoder entry comes first, given as an identifier string
                // rather than its display name, while the enrichment keeps its name.
                Assert.Equal(new[] { "C5E2E2B3-8F0C-4578-9FD9-63201E5DB04D", "Anreicherung" }, wizard.GetSortedGeoCoders());
            }
        }

        [Fact]
        public void CompareAddressesKeepsBestAndLeavesCandidatesUnderThreshold()
        {
            var manager = NewManager();
            // Rates the given candidates against the reference address Hauptstraße 12, 10115
            // Berlin, the way the process does before it compares addresses.
            Func<Result[], GeoCoderItem> rate = results =>
            {
                var itm = new GeoCoderItem(Addr("Hauptstraße", "12", "10115", "Berlin"));
                itm.Results.AddRange(results);
                // Only criteria in use run, in WorkIndex order. Each result's FullRatingPercent
                // ends up as the sum of the weights of the criteria it matches.
                foreach (var f in manager.Filter.Values.Where(f => f.UseFilter).OrderBy(f => f.WorkIndex))
                    f.Filter(itm);
                return itm;
            };

            // 100 and 70 (wrong street): the better one stays.
            var exact = Res("Hauptstraße", "12", "10115", "Berlin");
            // The wrong street loses the 30 points of Straße, so it gets 70 against 100 for the
            // exact candidate.
            var item = rate(new[] { Res("Nebenstraße", "12", "10115", "Berlin"), exact });
            // CompareAddresses returns true and removes every candidate except the best one.
            Assert.True(manager.CompareAddresses(item));
            Assert.Same(exact, item.Results.Single());
            Assert.Equal(100, exact.FullRatingPercent);
            Assert.Equal(ResultState.ExactMatch, item.State);

            // A single result above the threshold is a match, one below it is not.
            Assert.True(manager.CompareAddresses(rate(new[] { Res("Hauptstraße", "12", "10115", "Berlin") })));
            // The threshold is 80 by default, so a single candidate rated 70 is no match and the
            // call returns false.
            Assert.False(manager.CompareAddresses(rate(new[] { Res("Nebenstraße", "12", "10115", "Berlin") })));

            // A tie at the top keeps the first; 80 (wrong house number) is not below the threshold.
            var first = Res("Hauptstraße", "12", "10115", "Berlin");
            // The second candidate matches even though its case differs, so it also gets 100 and
            // ties with the first. The third loses the 20 points of Hausnummer, giving 80, which
            // equals the threshold and is dropped only because it is not the best.
            item = rate(new[] { first, Res("hauptstraße", "12", "10115", "BERLIN"), Res("Hauptstraße", "14", "10115", "Berlin") });
            Assert.True(manager.CompareAddresses(item));
            Assert.Same(first, item.Results.Single());

            // All under the threshold: every candidate stays for the conflict resolution.
            item = rate(new[] { Res("Nebenstraße", "12", "10115", "Berlin"), Res("Hauptstraße", "12", "10117", "Berlin") });
            // A wrong zip loses the 25 points of Postleitzahl, so the candidates get 70 and 75.
            // Both are under 80, so nothing is removed.
            Assert.False(manager.CompareAddresses(item));
            Assert.Equal(new[] { 70.0, 75.0 }, item.Results.Select(r => r.FullRatingPercent));
            Assert.Equal(ResultState.AmbiguousMatch, item.State);
            // State follows Results: one candidate under the threshold left on its own gives
            // Dropped.
            item.Results.RemoveAt(1);
            Assert.Equal(ResultState.Dropped, item.State);
            // The conflict-resolution flag turns that same single result into ExactMatch.
            item.IsResultByConflictResolution = true;
            Assert.Equal(ResultState.ExactMatch, item.State);
        }

        [Fact]
        public void FilterSettingsRoundTripAndFileWithoutCriteria()
        {
            var manager = NewManager();
            manager.MinPercentageValue = 65;
            manager.Filter["Postleitzahl"].SetFilterParameters(new Dictionary<string, int> { { "percentage", 40 } });
            manager.Filter["Ort"].SetFilterParameters(new Dictionary<string, int> { { "percentage", 10 } });
            // UseFilter is cleared directly, so no weight is shifted, unlike the checkbox in
            // SwitchingCriterionOffSpreadsItsWeight. The loaded list still holds 20 for
            // Hausnummer, and 0+40+10+30+20 is 100.
            manager.Filter["Hausnummer"].UseFilter = false;
            string file = Path.Combine(Path.GetTempPath(), "core-" + Guid.NewGuid() + ".ltrate");
            try
            {
                manager.WriteFilterSettings(file);
                var loaded = NewManager();
                var zip = loaded.Filter["Postleitzahl"];
                // The control is taken before the file is read, to show that reading updates a
                // control that already exists.
                var weight = zip.GetPercentageControl().Controls.OfType<NumericUpDown>().Single();
                loaded.ReadFilterSettings(file);
                Assert.Equal(65, loaded.MinPercentageValue);
                Assert.Equal(new[] { 0, 40, 10, 30, 20 }, loaded.Filter.Values.Select(f => f.GetFilterParameter("percentage")));
                Assert.False(loaded.Filter["Hausnummer"].UseFilter);
                // The weight control shows the loaded weight; cancelling goes back to the one before.
                Assert.Equal(40, weight.Value);
                // Cancelling returns to 25, the weight when the control was built in NewManager,
                // not the 40 that was loaded.
                zip.RestoreValues();
                Assert.Equal(25, zip.GetFilterParameter("percentage"));

                // A file that holds only the threshold and no criterion entries is expected to be
                // rejected rather than half applied.
                File.WriteAllText(file, "<settings><setting name=\"MinPercentageComparer\" value=\"50\" /></settings>");
                Assert.Throws<InvalidDataException>(() => loaded.ReadFilterSettings(file));
            }
            finally
            {
                // The temporary file is removed even when an assertion fails.
                File.Delete(file);
            }
        }

        [Fact]
        public void SwitchingCriterionOffSpreadsItsWeight()
        {
            var manager = NewManager();
            // The checkbox on the criterion's property page switches UseFilter and also passes the
            // weight on to the other criteria.
            var page = manager.Filter["Hausnummer"].PropertyPages.Single();
            var use = page.Controls.OfType<CheckBox>().Single();

            use.Checked = false;
            // The 20 points of Hausnummer end up as +7, +7 and +6: 25→32, 25→32, 30→36, still 100
            // in total.
            Assert.Equal(new[] { 32, 32, 36 }, new[] { "Postleitzahl", "Ort", "Straße" }.Select(n => Weight(manager, n)));
            // A criterion at 0 gets no share.
            Assert.Equal(0, Weight(manager, "Land"));

            use.Checked = true;
            // Checking the box again restores exactly the weights from before.
            Assert.Equal(new[] { 25, 25, 30, 20 }, new[] { "Postleitzahl", "Ort", "Straße", "Hausnummer" }.Select(n => Weight(manager, n)));
        }

        [Fact]
        public void AddressPreparationUsesShippedDefinitions()
        {
            var preparation = new AddressPreparation();
            // LoadFile reads the definitions shipped in the program folder.
            preparation.LoadFile();

            var address = Addr("Hauptstr.", "12", "60311", "Frankfurt a. M.");
            // Prepare returns a new address and leaves the one passed in unchanged, as the next
            // asserts show.
            var prepared = preparation.Prepare(address);
            Assert.Equal("Hauptstraße", prepared.Street.Name);
            Assert.Equal("Frankfurt am Main", prepared.City.Name);
            Assert.Equal("Hauptstr.", address.Street.Name);
            Assert.Equal("Berliner Straße", preparation.Prepare(Addr("Berliner Str.", "1", "", "")).Street.Name);

            foreach (var street in new[] { "Postfach 1234", "packstation 101", "Hauptstraße" })
            {
                var item = new GeoCoderItem(Addr(street, "", "10115", "Berlin"));
                // Post-box and pack-station streets are excluded whatever their case; an ordinary
                // street is not.
                preparation.CheckForExclusion(item);
                Assert.Equal(street != "Hauptstraße", item.IsExcluded);
            }

            // a key-value rule swaps both ways, also in a street holding both texts
            string folder = Path.Combine(Path.GetTempPath(), "core-" + Guid.NewGuid());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "AddressSpecialCaseDefinition.xml"), "<addressSpecialCases><definitions><definition id=\"1\" countryISO=\"276\" useLowerCase=\"false\" checkKeyValuePair=\"true\">"
                + "<searchFor>Weg</searchFor><replaceWith>Gasse</replaceWith></definition></definitions></addressSpecialCases>");
            // Path points the loader at a temporary folder that holds only the one key-value
            // definition.
            var keyValue = new AddressPreparation { Path = folder };
            keyValue.LoadFile();
            // The folder is deleted before Prepare runs, so the definitions must already be held
            // in memory after LoadFile.
            Directory.Delete(folder, true);
            // "weg" is matched although it is lower case and useLowerCase is false, and it becomes
            // "Gasse" while "Gasse" becomes "Weg" in the same pass, with no text replaced twice.
            Assert.Equal("Alter Gasse an der Weg", keyValue.Prepare(Addr("Alter weg an der Gasse", "1", "", "")).Street.Name);
        }

        [Fact]
        public void CountryManagerUsesShippedCountries()
        {
            var manager = new ISOCountryManager();
            manager.LoadCountries();

            // Country names in several languages, two- and three-letter codes and the numeric code
            // "040" are all resolved; an unknown name gives 0.
            Assert.Equal(new[] { 276, 276, 276, 40, 756, 250, 40, 0 },
                new[] { "Deutschland", "Germany", "Allemagne", "Oesterreich", "CH", "FRA", "040", "Atlantis" }.Select(manager.MatchCountry));

            Func<string, string, GeoCoderItem> check = (zip, country) =>
            {
                var item = new GeoCoderItem(Addr("Hauptstraße", "1", zip, "X"));
                item.Address.CountryName = country;
                // "Deutschland" is used for items whose CountryName is empty, as the padded case
                // below shows.
                manager.CheckZipCode(item, "Deutschland");
                return item;
            };
            var padded = check("1067", "");
            // A four-digit German zip gets a leading zero: "1067" becomes "01067", and the item
            // stays in.
            Assert.Equal("01067", padded.Address.ZIP);
            Assert.False(padded.IsExcluded);
            // A five-digit zip for an Austrian address does not fit that country, so the item is
            // excluded.
            Assert.True(check("12345", "Österreich").IsExcluded);
            Assert.True(check("10a15", "").IsExcluded);
            // For the Netherlands the letter part is cut off: "1012 AB" becomes "1012".
            Assert.Equal("1012", check("1012 AB", "Niederlande").Address.ZIP);

            var street = new Street { Original = "Hauptstraße 12a" };
            // GetItem accepts the ISO number, the country name or a two-letter code, and returns
            // the rules PrepareStreet uses to split the street from the house number.
            street.PrepareStreet(manager.GetItem(276));
            Assert.Equal(new[] { "Hauptstraße", "12", "a" }, new[] { street.Name, street.Housenumber, street.HousenumberExtension });
            street = new Street { Original = "Lange Reihe 12-14" };
            street.PrepareStreet(manager.GetItem("Deutschland"));
            // For a range such as "12-14" only the first number is kept.
            Assert.Equal(new[] { "Lange Reihe", "12" }, new[] { street.Name, street.Housenumber });
            street = new Street { Original = "12 rue de la Paix" };
            street.PrepareStreet(manager.GetItem("FR"));
            // For France the house number comes before the street name.
            Assert.Equal(new[] { "rue de la Paix", "12" }, new[] { street.Name, street.Housenumber });
        }

        class Process : SingleGeoCoderProcess
        {
            // -1: no transaction count, as for a geocoder that is no web service
            public int Transactions = -1;
            /// <summary>
            /// Gives back the configured count without asking a service.
            /// </summary>
            protected override Task<int> GetAvalibleTransactions() => Task.FromResult(Transactions);
        }

        /// <summary>
        /// Answers like a geocoder: an exact hit for "Hauptstraße", two poor candidates for "Ring".
        /// </summary>
        class TestGeoCoder : IGeoCoder
        {
            public string UniqueName => "test";
            public string Name => "Test";
            public string Description => "";
            public Image Icon => null;
            public bool IsGeoCoder => true;
            public bool LogEveryRequest { get; set; }
            public List<WizardPage> PropertyPages => null;
            public Dictionary<string, Type> InitializeExtendedData() => null;
            public void Start() { }
            public void Stop() { }
            public void Initialize() { }
            public void SetInfoData(GeoCoderInfoData infoData) { }
            public void Close() { }
            public Task Finish() => Task.FromResult(0);

            /// <summary>
            /// Uses ModifiedAddress when asked, which is how a later run sees the prepared street.
            /// Any other street, such as "Hauptstr.", gets no result at all.
            /// </summary>
            public Task Process(GeoCoderItem itm, bool useModifiedAddress)
            {
                var a = useModifiedAddress ? itm.ModifiedAddress : itm.Address;
                if (a.Street.Name == "Hauptstraße")
                    itm.Results.Add(Res("Hauptstraße", a.Street.Housenumber, a.ZIP, a.City.Name));
                else if (a.Street.Name == "Ring")
                    itm.Results.AddRange(new[] { Res("Ring", "1", "99999", a.City.Name), Res("Ringstraße", "1", a.ZIP, a.City.Name) });
                return Task.FromResult(0);
            }
        }

        [Fact]
        public async Task ProcessRetriesUnsuccessfulItemsWithPreparedAddress()
        {
            var process = new Process();
            process.GeoCoderDefinition.GeoCoders = new Dictionary<int, IGeoCoder> { { 0, new TestGeoCoder() } };
            // Two runs, so items left without success after run 1 are tried once more.
            process.GeoCoderDefinition.MaximumOfRuns = 2;
            // Without the definitions, run 2 could not turn "Hauptstr." into "Hauptstraße".
            process.AddressPreparation.LoadFile();
            var items = new[] { Addr("Hauptstraße", "1", "10115", "Berlin"), Addr("Hauptstr.", "2", "10115", "Berlin"), Addr("Ring", "1", "10115", "Berlin"), Addr("Postfach 7", "", "10115", "Berlin") }
                .Select(a => new GeoCoderItem(a)).ToArray();
            foreach (var item in items)
            {
                // Exclusion is checked before the item is added, so the post-box address never
                // reaches the geocoder.
                process.AddressPreparation.CheckForExclusion(item);
                process.ProcessList.WorkItems.Add(item);
            }

            await process.ProcessAddresses();

            Assert.Equal(new[] { ResultState.ExactMatch, ResultState.ExactMatch, ResultState.AmbiguousMatch, ResultState.NoResult }, items.Select(i => i.State).ToArray());
            Assert.True(items[1].IsModified);
            Assert.Equal(100, items[1].Results.Single().FullRatingPercent);
            // The exact hit needs one run, the prepared and the ambiguous items two, and the
            // excluded item none.
            Assert.Equal(new[] { 1, 2, 2, 0 }, items.Select(i => i.Runs));
            Assert.True(items[3].IsExcluded && items[3].IsProcessed);
            // Four items are counted as processed. The excluded one is counted once as an error,
            // next to two good results and one ambiguous result.
            var s = process.Statistic;
            // The excluded item is counted once, not again in the second run.
            Assert.Equal(new[] { 4, 2, 1, 1 }, new[] { s.AddressProcessed, s.GoodResults, s.AmbiguousResults, s.ErrorResults });
            // a further geocoder set as the current one is the one in use
            var other = new TestGeoCoder();
            // A geocoder that is not among GeoCoders can still be made the current one.
            process.GeoCoderDefinition.SetCurrentGeoCoder(other);
            Assert.Same(other, process.GeoCoderDefinition.CurrentGeoCoder);
            // Unhooks its FilterManager from the shared criteria.
            process.Dispose();
        }

        [Fact]
        public async Task DeclinedFurtherRunDoesNotStopTheNextProcess()
        {
            // Unlike the -1 above, this process reports a transaction count.
            var process = new Process { Transactions = 100 };
            process.GeoCoderDefinition.GeoCoders = new Dictionary<int, IGeoCoder> { { 0, new TestGeoCoder() } };
            process.GeoCoderDefinition.MaximumOfRuns = 2;
            process.AddressPreparation.LoadFile();
            // The user declines the further run for the ambiguous "Ring", then geocodes anew.
            process.BeforeNextRun += (s, e) => e.Cancel = true;
            // Each pass resets the process first, so the second ProcessAddresses starts with a
            // fresh list.
            foreach (var street in new[] { "Ring", "Hauptstraße" })
            {
                process.ResetGeoCoderProcess();
                var item = new GeoCoderItem(Addr(street, "1", "10115", "Berlin"));
                process.ProcessList.WorkItems.Add(item);
                await process.ProcessAddresses();
                // Cancelling the further run leaves "Ring" after one run. The next process is not
                // held back by that and needs one run for the exact hit.
                Assert.Equal(1, item.Runs);
            }
            Assert.Equal(1, process.Statistic.GoodResults);
            process.Dispose();
        }
    }
}
