/*
 * Geocodes one address item at a time through a HERE-backed web service reached via Actions, and
 * turns each returned match into a Result on the item. Process opens a server-side job on its
 * first call and builds a single-line query from either the original or the modified address. It
 * sends that query under CustomerID and JobID, then maps every view result to coordinates,
 * country, quality and match state. Finish closes the job and clears JobID, so the next Process
 * opens a new one. SetInfoData must come before the first Process, because creating the job reads
 * the item count from InfoData.
 */
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.GeoCoder.Common;
using BriveVik.GeoCoder.Common.Country;
using BriveVik.GeoCoder.Common.Exceptions;
using BriveVik.GeoCoder.Common.Result;
using BriveVik.GeoCoder.Common.WebService;
using BriveVik.GeoCoder.GeoCoderWebService.Model;
using BriveVik.GeoCoder.GeoCoderWebService.Model.DataObjects;
using BriveVik.GeoCoder.GeoCoderWebService.Model.Here;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using GeoCoderAttribute = BriveVik.GeoCoder.Common.GeoCoderAttribute;

namespace BriveVik.GeoCoder.GeoProvider.Here
{
    [GeoCoderAttribute("HERE (Online)", "GeoCoder using Webservice of HERE")]
    public class HereGeoCoder : IGeoCoderWeb
    {
        public string AppID
        {
            get
            {
                return "YOUR_HERE_APP_ID";
            }
        }

        public string AppCode
        {
            get
            {
                return "YOUR_HERE_APP_CODE";
            }
        }

        public string UniqueName
        {
            get
            {
                return "C5E2E2B3-8F0C-4578-9FD9-63201E5DB04D";
            }
        }

        public string Name
        {
            get
            {
                return "HERE (Online)";
            }
        }

        public string Description
        {
            get
            {
                return "GeoCoder using Webservice of HERE";
            }
        }

        public GeoCoderInfoData InfoData { get; set; }

        public string CustomerID { get; set; }

        /// <summary>
        /// Null or empty means no job is open; Process fills it and Finish resets it to null.
        /// </summary>
        public string JobID { get; set; }

        public void Start() { }

        public void Stop() { }

        public async Task Process(GeoCoderItem itm, bool useModifiedAddress)
        {
            string query = "";
            if (string.IsNullOrEmpty(JobID))
            {
                // ItemsToGeoCodeCount is read here, so InfoData must already be set; the job is
                // created even when CustomerID is empty, before the early return further down.
                Guid id = await Actions.CreateJob(CustomerID, InfoData.ItemsToGeoCodeCount, GeoCoderType.HereOnline);
                JobID = id.ToString();
            }

            try
            {
                // Street, ZIP and city are required. A missing one throws, and the general catch
                // below turns that into a logged, excluded NoResult item rather than an exception
                // to the caller.
                if (useModifiedAddress)
                {
                    if (string.IsNullOrEmpty(itm.ModifiedAddress.Street.Name))
                    {
                        throw new Exception($"{itm.Address.Key} => Wert für Straße nicht angegeben");
                    }
                    if (string.IsNullOrEmpty(itm.ModifiedAddress.ZIP))
                    {
                        throw new Exception($"{itm.Address.Key} => Wert für PLZ nicht angegeben");
                    }
                    if (string.IsNullOrEmpty(itm.ModifiedAddress.City.Name))
                    {
                        throw new Exception($"{itm.Address.Key} => Wert für Stadt nicht angegeben");
                    }

                    // Example: street "Main St ", number " 5", extension "a", ZIP "12345", city
                    // "Town" give "Main St 5a 12345 Town". Trimming leaves exactly one space
                    // between name and number, and the extension is joined without a space.
                    query += itm.Address.Street.HasHousenumber ? itm.ModifiedAddress.Street.Name.TrimEnd() + " " + itm.ModifiedAddress.Street.Housenumber.TrimStart() + itm.ModifiedAddress.Street.HousenumberExtension : itm.ModifiedAddress.Street.Name;
                    if (!string.IsNullOrEmpty(itm.ModifiedAddress.ZIP)) query += " " + itm.ModifiedAddress.ZIP;
                    if (!string.IsNullOrEmpty(itm.ModifiedAddress.City.Name)) query += " " + itm.ModifiedAddress.City.Name;
                    if (!string.IsNullOrEmpty(itm.ModifiedAddress.CountryName)) query += " " + itm.ModifiedAddress.CountryName;
                    if (!string.IsNullOrEmpty(itm.ModifiedAddress.Province)) query += " " + itm.ModifiedAddress.Province;
                }
                else
                {
                    if (string.IsNullOrEmpty(itm.Address.Street.Name))
                    {
                        throw new Exception($"{itm.Address.Key} => Wert für Straße nicht angegeben");
                    }
                    if (string.IsNullOrEmpty(itm.Address.ZIP))
                    {
                        throw new Exception($"{itm.Address.Key} => Wert für PLZ nicht angegeben");
                    }
                    if (string.IsNullOrEmpty(itm.Address.City.Name))
                    {
                        throw new Exception($"{itm.Address.Key} => Wert für Stadt nicht angegeben");
                    }

                    query += itm.Address.Street.HasHousenumber ? itm.Address.Street.Name.TrimEnd() + " " + itm.Address.Street.Housenumber.TrimStart() + itm.Address.Street.HousenumberExtension : itm.Address.Street.Name;
                    if (!string.IsNullOrEmpty(itm.Address.ZIP)) query += " " + itm.Address.ZIP;
                    if (!string.IsNullOrEmpty(itm.Address.City.Name)) query += " " + itm.Address.City.Name;
                    if (!string.IsNullOrEmpty(itm.Address.CountryName)) query += " " + itm.Address.CountryName;
                    if (!string.IsNullOrEmpty(itm.Address.Province)) query += " " + itm.Address.Province;
                }

                SearchResponse response = null;
                // Without a customer the method returns before any request, so the item's state
                // and results stay as they were.
                if (string.IsNullOrEmpty(CustomerID)) return;
                // The UI culture name goes with the request, while the country naming below
                // follows CurrentCulture.
                response = await Actions.GeocodeRequest<SearchResponse>("geocode", CustomerID, query, JobID, CultureInfo.CurrentUICulture.Name);
                // A null response or one with no views marks the item NoResult; otherwise every
                // result of every view is added.
                if (response != null && response.Response.View.Count() > 0)
                {
                    foreach (SearchResultsViewType viewItem in response.Response.View)
                    {
                        foreach (SearchResultType resultItem in viewItem.Result)
                        {
                            BriveVik.GeoCoder.Common.Result.Result res = new GeoCoder.Common.Result.Result();

                            //Add mainresult Data
                            res.Address.City.Name = resultItem.Location.Address.City == null ? string.Empty : resultItem.Location.Address.City;
                            string country = resultItem.Location.Address.Country;

                            // When AdditionalData is present, its CountryName entry replaces the
                            // Country field, and the country becomes an empty string if that entry
                            // is missing.
                            if (resultItem.Location.Address.AdditionalData != null)
                            {
                                country = this.GetAdditionalDataValue(resultItem.Location.Address.AdditionalData.ToArray(), "CountryName");
                            }

                            //Country
                            if (System.Globalization.CultureInfo.CurrentCulture.Name == "de-DE")
                            {
                                res.Address.CountryName = country;
                            }
                            else
                            {
                                // Outside a de-DE culture the English name of the country the
                                // value matches is stored; a value the country list does not know
                                // is kept as it came.
                                var isoCountry = GetItem(GetIsoCodeByName(country));
                                res.Address.CountryName = isoCountry == null ? country : isoCountry.Names["en"];
                            }
                            //Language zuerst
                            int iso = this.GetIsoCodeByName(res.Address.CountryName);
                            // A code of zero or less counts as no match and falls back to whatever
                            // the country list matches for "de".
                            if (iso <= 0)
                            {
                                iso = this.GetIsoCodeByName("de"); //Jetzt auf die Kultur zurückfallen
                            }
                            res.Address.CountryISO = iso;

                            res.Address.Province = resultItem.Location.Address.District == null ? string.Empty : resultItem.Location.Address.District;
                            res.Latitude = resultItem.Location.DisplayPosition.Latitude;
                            res.Longitude = resultItem.Location.DisplayPosition.Longitude;
                            //Precision
                            res.Precision = resultItem.MatchType;
                            // MatchType is preferred and MatchLevel is used only when MatchType is
                            // null or empty; quality, by contrast, always derives from MatchLevel.
                            if (string.IsNullOrEmpty(res.Precision))
                            {
                                res.Precision = resultItem.MatchLevel;
                            }
                            res.Quality = GetResultQuality(resultItem.MatchLevel);
                            // Navigation coordinates come only from the first navigation position
                            // and stay unset when that list is empty.
                            if (resultItem.Location.NavigationPosition.Count > 0)
                            {
                                res.NavigationPrecision = resultItem.MatchType;
                                if (string.IsNullOrEmpty(res.NavigationPrecision))
                                {
                                    res.NavigationPrecision = resultItem.MatchLevel;
                                }
                                res.NavigationLatitude = resultItem.Location.NavigationPosition[0].Latitude;
                                res.NavigationLongitude = resultItem.Location.NavigationPosition[0].Longitude;
                            }
                            // Ambiguity is judged per view: a view with three results adds three
                            // AmbiguousMatch entries, and a view with one adds an ExactMatch. The
                            // item's own state is overwritten for each result, so it ends with the
                            // state of the last view processed.
                            if (viewItem.Result.Count() > 1)
                            {
                                itm.GeocoderState = ResultState.AmbiguousMatch;
                                res.State = ResultState.AmbiguousMatch;
                            }
                            else
                            {
                                itm.GeocoderState = ResultState.ExactMatch;
                                res.State = ResultState.ExactMatch;
                            }
                            // Street and house number are joined with one space, so when both are
                            // null the original is a single space.
                            res.Address.Street.Original = (resultItem.Location.Address.Street == null ? string.Empty : resultItem.Location.Address.Street) + " " +
                                (resultItem.Location.Address.HouseNumber == null ? string.Empty : resultItem.Location.Address.HouseNumber);

                            // PrepareStreet receives the country item for the ISO code chosen
                            // above, looked up through a freshly loaded country list.
                            res.Address.Street.PrepareStreet(GetItem(res.Address.CountryISO));
                            res.Address.ZIP = resultItem.Location.Address.PostalCode;

                            // GeoDate is stamped in local time.
                            res.GeoDate = DateTime.Now;
                            itm.Results.Add(res);
                        }

                    }
                }
                else
                {
                    itm.GeocoderState = ResultState.NoResult;
                }

            }
            catch (ConnectionLostException ex)
            {
                // A lost connection is the only failure passed on to the caller, and it is neither
                // traced nor recorded on the item.
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other failure, including the validation exceptions above, is traced and
                // leaves the item NoResult and excluded; results added before the failure stay on
                // the item.
                TraceHelper.TraceError(ex.Message, ex, true);
                itm.GeocoderState = ResultState.NoResult;
                itm.IsExcluded = true;
            }
        }

        /// <summary>
        /// Builds and loads a new ISOCountryManager on every call, so no country data is kept
        /// between lookups; Process treats a returned value of zero or less as no match.
        /// </summary>
        private int GetIsoCodeByName(string country)
        {
            var manager = new ISOCountryManager();
            manager.LoadCountries();
            return manager.MatchCountry(country);
        }
        public GeoCoder.Common.Country.ISOCountry GetItem(int isoCode)
        {
            // Like GetIsoCodeByName, loads the full country list anew on each call before looking
            // up the single ISO code.
            var manager = new ISOCountryManager();
            manager.LoadCountries();
            return manager.GetItem(isoCode);
        }

        /// <summary>
        /// Get the result quality from geocode match attribute
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        private ResultQuality GetResultQuality(string match)
        {
            // Comparison ignores case, so "HOUSENUMBER" and "houseNumber" both give StreetAddress;
            // district shares City with city, and houseNumber shares StreetAddress with street.
            if (string.Equals(match, "country", StringComparison.InvariantCultureIgnoreCase))
            {
                return ResultQuality.Country;
            }
            else if (string.Equals(match, "state", StringComparison.InvariantCultureIgnoreCase))
            {
                return ResultQuality.Region;
            }
            else if (string.Equals(match, "city", StringComparison.InvariantCultureIgnoreCase))
            {
                return ResultQuality.City;
            }
            else if (string.Equals(match, "district", StringComparison.InvariantCultureIgnoreCase))
            {
                return ResultQuality.City;
            }
            else if (string.Equals(match, "street", StringComparison.InvariantCultureIgnoreCase))
            {
                return ResultQuality.StreetAddress;
            }
            else if (string.Equals(match, "houseNumber", StringComparison.InvariantCultureIgnoreCase))
            {
                return ResultQuality.StreetAddress;
            }
            else if (string.Equals(match, "postalCode", StringComparison.InvariantCultureIgnoreCase))
            {
                return ResultQuality.Zip;
            }

            // Unknown or null match levels yield ResultQuality.Default.
            return ResultQuality.Default;
        }

        /// <summary>
        /// Add a Value to Extended Data. If Extended Data with the same Key allready Exist a number will appended
        /// </summary>
        /// <param name="res"></param>
        /// <param name="extName"></param>
        /// <param name="extValue"></param>
        private void AddExtendedData(GeoCoder.Common.Result.Result res, string extName, object extValue)
        {
            // Suffixes accumulate: if "Name" and "Name_2" already exist, the loop turns "Name"
            // into "Name_2" and then into "Name_2_3".
            int i = 2;
            while (res.ExtendedData.ContainsKey(extName))
            {
                extName = extName + "_" + i;
                i++;
            }
            res.ExtendedData.Add(extName, extValue);

            // The column index keeps the type of the first value stored under each final key;
            // later values under that key do not change it.
            if (!_IndexExtendData.ContainsKey(extName))
            {
                _IndexExtendData.Add(extName, extValue.GetType());
            }
        }

        /// <summary>
        /// Return the Extended Data Colums
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, Type> InitializeExtendedData()
        {
            // Returns the same dictionary that AddExtendedData fills, so columns added afterwards
            // appear in it too.
            return _IndexExtendData;
        }

        public List<WizardPage> PropertyPages
        {
            get
            {
                // Built once on first access; the single credentials page keeps a reference back
                // to this geocoder.
                if (m_PropertyPages == null)
                {
                    m_PropertyPages = new List<WizardPage>();
                    var page = new HereMapsCredentialsPage();
                    page.GeoCoder = this;
                    m_PropertyPages.Add(page);
                }
                return m_PropertyPages;
            }
        }

        bool _LogEvereRequest = true;
        public bool LogEveryRequest
        {
            get
            {
                return _LogEvereRequest;
            }
            set
            {
                _LogEvereRequest = value;
            }
        }

        public Image Icon
        {
            get
            {
                return Properties.Resources.here;
            }
        }

        public bool IsGeoCoder
        {
            get
            {
                return true;
            }
        }

        Dictionary<string, Type> _IndexExtendData = new Dictionary<string, Type>();
        List<WizardPage> m_PropertyPages;

        public void Initialize()
        {
            // Resets request logging to true even if a caller had switched it off earlier.
            LogEveryRequest = true;
        }

        public void Close() { }

        /// <summary>
        /// Key matching ignores case and the first match wins; null, empty or unmatched input
        /// yields an empty string.
        /// </summary>
        private string GetAdditionalDataValue(BriveVik.GeoCoder.GeoCoderWebService.Model.Here.KeyValuePair[] pairArray, string key)
        {
            if (pairArray == null)
            {
                return string.Empty;
            }
            if (pairArray.Count() == 0)
            {
                return string.Empty;
            }
            var values = pairArray.Where(k => string.Equals(k.key, key, StringComparison.InvariantCultureIgnoreCase));
            if (values.Count() == 0)
            {
                return string.Empty;
            }
            else
            {
                return values.FirstOrDefault().value;
            }

        }

        public void SetInfoData(GeoCoderInfoData infoData)
        {
            InfoData = infoData;
        }

        public async Task Finish()
        {
            // FinishJob runs only when a job ID is held, and clearing it afterwards makes the next
            // Process open a new job.
            if (JobID != null)
            {
                await Actions.FinishJob(JobID);
                JobID = null;
            }
        }

        public async Task<GeoCoderTransactionInfo> GetTransactionInfo()
        {
            // Asks the service how much request volume CustomerID has left for the HERE geocoder
            // type.
            return new GeoCoderTransactionInfo { AvalibleTransactions = await Actions.GetUsableRequestVolume(CustomerID, GeoCoderType.HereOnline) };
        }
    }
}
