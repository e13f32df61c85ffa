/*
 * Tests HereGeoCoder end to end against a GeoService host started in this process on a free
 * loopback port, with the shared WebServiceUrl setting pointed at that port first. Each test
 * builds a coder for a customer ID with Coder, feeds it address items from Item, and checks
 * results, match states and the remaining transaction volume reported by GetTransactionInfo.
 * Disposing the host handle makes later calls fail with ConnectionLostException. The last test
 * places the coder's first property page in a WizardDialog and checks that Next copies the entered
 * customer ID back to the coder.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.GeoCoder.Common;
using BriveVik.GeoCoder.Common.Exceptions;
using BriveVik.GeoCoder.Common.Result;
using BriveVik.GeoCoder.GeoProvider.Here;
using Xunit;

namespace ZenleVex.Tests
{
    /// <summary>
    /// HERE geocoding through the web service client against the stand-in (stubs/GeoService),
    /// started in this process on a free port.
    /// </summary>
    public class HereTests
    {
        static IDisposable StartService()
        {
            // Binding to port 0 lets the operating system choose a free port. The probe is stopped
            // again so that the host can bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // This is a process-wide setting, so it is written before the host starts and before
            // any coder runs.
            BriveVik.GeoCoder.Common.Properties.Settings.Default.WebServiceUrl = $"http://localhost:{port}/";
            // The test output directory serves as the host's data folder. Disposing the returned
            // handle stops the service, and the first test relies on this to provoke connection
            // errors.
            return GeoService.GeoServiceHost.Start(port, AppDomain.CurrentDomain.BaseDirectory);
        }

        static HereGeoCoder Coder(string customer)
        {
            // Each call returns a new coder, so metering checks start from that customer's current
            // volume on the host.
            var coder = new HereGeoCoder { CustomerID = customer };
            coder.SetInfoData(new GeoCoderInfoData { ItemsToGeoCodeCount = 5 });
            return coder;
        }

        static GeoCoderItem Item(string street, string number, string zip, string city)
        {
            // Every item gets key 1 and the country name "Deutschland". Street, number and city
            // are filled in on the address after it is constructed.
            var itm = new GeoCoderItem(new BriveVik.GeoCoder.Common.Address.Address { Key = 1, ZIP = zip, CountryName = "Deutschland" });
            itm.Address.Street.Name = street;
            itm.Address.Street.Housenumber = number;
            itm.Address.City.Name = city;
            return itm;
        }

        [Fact]
        public async Task ProcessGeocodesThroughServiceAndMetersVolume()
        {
            var service = StartService();
            var coder = Coder("ZV-1001");
            // This is the baseline for the metering check after the four items below.
            int before = (await coder.GetTransactionInfo()).AvalibleTransactions;

            // "Str." for "Straße"; the answer's "street number" is split again by the country's expressions
            var known = Item("Friedrich-Ebert-Str.", "79", "14469", "Potsdam");
            await coder.Process(known, false);
            var res = Assert.Single(known.Results);
            Assert.Equal(ResultState.ExactMatch, known.State);
            // 276 is the ISO 3166 numeric code for Germany.
            Assert.Equal((52.4027, 13.0593, "14469", "Potsdam", 276), (res.Latitude, res.Longitude, res.Address.ZIP, res.Address.City.Name, res.Address.CountryISO));
            Assert.Equal(("Friedrich-Ebert-Straße", "79"), (res.Address.Street.Name, res.Address.Street.Housenumber));
            Assert.Equal((ResultQuality.StreetAddress, "pointAddress"), (res.Quality, res.Precision));

            // Hauptstraße exists in Berlin and Heidelberg: Berlin's zip with Heidelberg's name fits both
            var twice = Item("Hauptstraße", "", "10827", "Heidelberg");
            await coder.Process(twice, false);
            // Two results put the item into AmbiguousMatch rather than ExactMatch.
            Assert.Equal(2, twice.Results.Count);
            Assert.Equal(ResultState.AmbiguousMatch, twice.State);
            Assert.All(twice.Results, r => Assert.Equal(ResultQuality.StreetAddress, r.Quality));

            var unknown = Item("Nirgendweg", "3", "99999", "Nirgendwo");
            await coder.Process(unknown, false);
            Assert.Empty(unknown.Results);
            Assert.Equal(ResultState.NoResult, unknown.State);

            // no request for an item without a street: it is excluded
            var noStreet = Item("", "", "14469", "Potsdam");
            await coder.Process(noStreet, false);
            Assert.True(noStreet.IsExcluded);

            // Three requests reached the service: the exact, the ambiguous and the unmatched item.
            // The excluded item without a street sent none, so the volume drops by 3.
            Assert.Equal(before - 3, (await coder.GetTransactionInfo()).AvalibleTransactions);

            // With the host stopped, both geocoding and the volume query raise
            // ConnectionLostException rather than returning an empty answer.
            service.Dispose();
            await Assert.ThrowsAsync<ConnectionLostException>(() => coder.Process(Item("Markt", "1", "04109", "Leipzig"), false));
            await Assert.ThrowsAsync<ConnectionLostException>(() => coder.GetTransactionInfo());
        }

        [Fact]
        public async Task CountryOfTheAnswerIsKeptUnderAnotherCulture()
        {
            // The thread's culture is saved here and restored in the finally block, so later tests
            // on this thread keep the original culture.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            using (StartService())
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                try
                {
                    var known = Item("Friedrich-Ebert-Str.", "79", "14469", "Potsdam");
                    await Coder("ZV-1001").Process(known, false);
                    Assert.False(known.IsExcluded);
                    var res = Assert.Single(known.Results);
                    // Under en-US, the answer still carries ISO 276, and the country's name comes
                    // out in English.
                    Assert.Equal(("Germany", 276), (res.Address.CountryName, res.Address.CountryISO));
                }
                finally
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                }
            }
        }

        [Fact]
        public async Task UsedUpVolumeRefusesTheNextJob()
        {
            using (StartService())
            {
                var coder = Coder("ZV-1002");
                await coder.Process(Item("Markt", "1", "04109", "Leipzig"), false);
                // After one processed item, this customer's volume is used up.
                Assert.Equal(0, (await coder.GetTransactionInfo()).AvalibleTransactions);
                // Once the job is finished, the next Process call checks the volume and refuses
                // with InsufficentTransactionException.
                await coder.Finish();
                await Assert.ThrowsAsync<InsufficentTransactionException>(() => coder.Process(Item("Markt", "1", "04109", "Leipzig"), false));
            }
        }

        [Fact]
        public void CredentialsPageSetsCustomerIdOnNext()
        {
            var coder = new HereGeoCoder();
            using (var wizard = new WizardDialog())
            {
                // The first property page is the credentials page. A second, empty page is added
                // so that GoNext has somewhere to move to.
                var page = coder.PropertyPages[0];
                wizard.Pages.Add(page);
                wizard.Pages.Add(new WizardPage());
                wizard.Show();
                Assert.Equal("HereMapsCredentialsPage", page.Name);
                // The surrounding spaces are entered on purpose: CustomerID must come out trimmed.
                page.Controls["txtCustomerID"].Text = " ZV-1001 ";
                wizard.GoNext();
                Assert.Equal("ZV-1001", coder.CustomerID);
            }
        }
    }
}
