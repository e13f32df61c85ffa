/*
 * Reads country definitions from an XML file beside the application's startup path into an
 * in-memory list sorted by numeric ISO code, then answers lookups over that list by numeric code,
 * by two- or three-letter shortcut, by name in the current UI parent culture (falling back to
 * "en"), and by lowercased alias values. LoadCountries has to run first, because every other
 * method only queries the list it fills. Two zip-code routines use each country's length, padding
 * and digit rules: one prefixes zeros in a DataTable column, the other pads, truncates or excludes
 * a single geocoder item's ZIP.
 */
using BriveVik.Common.Logging;
using BriveVik.GeoCoder.Common.Country;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace BriveVik.GeoCoder.Common.Country
{
    /// <summary>
    /// Creates list of countries from
    /// a given country defintion file.
    /// </summary>
    public class ISOCountryManager
    {
        /// <summary>
        /// Every item contains a single
        /// definition of a country.
        /// </summary>
        private List<BriveVik.GeoCoder.Common.Country.ISOCountry> m_Countries;

        /// <summary>
        /// Starts true and is only set to false when the definition file is missing. Together with
        /// a non-empty list, it makes LoadCountries return early on later calls.
        /// </summary>
        private bool IsLoaded = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ISOCountryManager"/> class.
        /// </summary>
        public ISOCountryManager()
        {
            // Lookups made before LoadCountries see this empty list and so find nothing.
            m_Countries = new List<BriveVik.GeoCoder.Common.Country.ISOCountry>();
        }

        /// <summary>
        /// Loads the countries from the country definition file.
        /// </summary>
        public void LoadCountries()
        {
            // Skips reloading once countries are present. A second full pass would append a second
            // copy of every country before the sort.
            if (m_Countries.Count > 0 && IsLoaded)
            {
                return;
            }

            // The path is the startup path combined with the configured file name. The trace
            // message and the exception name Countries.xml whatever that setting holds.
            if (!System.IO.File.Exists(System.IO.Path.Combine(Application.StartupPath, BriveVik.GeoCoder.Common.Properties.Settings.Default.CountryDefinitions)))
            {
                IsLoaded = false;
                TraceHelper.TraceError("File Countries.xml not found", null, false);
                throw new System.IO.FileNotFoundException("Countries.xml");
            }

            // Every "country" element at any depth becomes one ISOCountry. The file is parsed
            // here, separately from the existence check above.
            foreach (var item in System.Xml.Linq.XElement.Load(System.IO.Path.Combine(Application.StartupPath, BriveVik.GeoCoder.Common.Properties.Settings.Default.CountryDefinitions)).Descendants("country").Select(country => country))
            {
                var isoCountry = new BriveVik.GeoCoder.Common.Country.ISOCountry();
                // The iso, minZipLength, maxZipLength and zipOnlyDigit attributes and the
                // twoDigit, threeDigit and zipLength elements are required. A missing one makes
                // .Value throw on null, and non-numeric text makes Convert throw, which ends the
                // load with the countries added so far left in the list unsorted.
                isoCountry.ISOCode = System.Convert.ToInt32(item.Attribute("iso").Value);
                isoCountry.TwoDigitShortcut = item.Element("twoDigit").Value;
                isoCountry.ThreeDigitShortcut = item.Element("threeDigit").Value;
                isoCountry.ZipLength = System.Convert.ToInt32(item.Element("zipLength").Value);
                isoCountry.MinZipLength = System.Convert.ToInt32(item.Attribute("minZipLength").Value);
                isoCountry.MaxZipLength = System.Convert.ToInt32(item.Attribute("maxZipLength").Value);
                isoCountry.IsZipOnlyDigit = System.Convert.ToBoolean(item.Attribute("zipOnlyDigit").Value);

                // checkZip and useMinZip are optional. When absent, the properties keep whatever
                // value ISOCountry gives them by default.
                var checkZipAttribute = item.Attribute("checkZip");
                if (checkZipAttribute != null)
                {
                    isoCountry.CheckZipCode = System.Convert.ToBoolean(checkZipAttribute.Value);
                }

                var useMinZipAttribute = item.Attribute("useMinZip");
                if (useMinZipAttribute != null)
                {
                    isoCountry.UseMinZip = System.Convert.ToBoolean(useMinZipAttribute.Value);
                }

                if (item.Attribute("padding") != null)
                {
                    // The checks below run in sequence, and a later match overwrites an earlier
                    // one. "Both" gives Both, "left|right" gives Both, "right" gives Right, and
                    // "both|left" first sets Both and then Left from the split. Text matching none
                    // of them leaves Padding at its default.
                    var padding = item.Attribute("padding").Value.ToLowerInvariant();

                    if (padding.ToLowerInvariant().Contains("both"))
                    {
                        isoCountry.Padding = PaddingZip.Both;
                    }

                    if (padding.Contains("|"))
                    {
                        string[] paddingValues = padding.ToLowerInvariant().Split('|');

                        // Tokens are compared exactly after lowercasing, so " left" with a space
                        // is not recognized.
                        bool left = false;
                        bool right = false;

                        foreach (string s in paddingValues)
                        {
                            if (s == "left")
                            {
                                left = true;
                            }

                            if (s == "right")
                            {
                                right = true;
                            }
                        }

                        // A piped value that contains neither "left" nor "right" changes nothing
                        // here.
                        if (right & left)
                        {
                            isoCountry.Padding = PaddingZip.Both;
                        }
                        if (right && !left)
                        {
                            isoCountry.Padding = PaddingZip.Right;
                        }
                        if (!right & left)
                        {
                            isoCountry.Padding = PaddingZip.Left;
                        }
                    }

                    if (padding == "left")
                    {
                        isoCountry.Padding = PaddingZip.Left;
                    }
                    if (padding == "right")
                    {
                        isoCountry.Padding = PaddingZip.Right;
                    }
                }

                // Alle Elemente 'name' durchsuchen
                foreach (var element in item.Descendants("name").Select(name => name))
                {
                    // String Culture bestimmen
                    var culture = new System.Globalization.CultureInfo(element.Attribute("lang").Value).Parent.Name;
                    // The name is keyed by the parent culture's name, so lang "de-DE" is stored
                    // under "de". The lookups below query these keys and the "en" key.
                    var value = element.Value;
                    isoCountry.Names.Add(culture, value);
                }

                // Alle Elemente 'value' durchsuchen
                var valueElements = item.Descendants("value").Select(values => values);
                if (valueElements.Count() > 0)
                {
                    foreach (var itemValue in valueElements)
                    {
                        // Aliases are stored lowercased with all spaces removed, while lookups
                        // only lowercase and trim their input. An alias "United Kingdom" is stored
                        // as "unitedkingdom" and so matches only input written without the inner
                        // space.
                        isoCountry.Values.Add(itemValue.Value.ToLowerInvariant().Replace(" ", ""));
                    }
                }

                // Alle Elemente 'expression' durchsuchen
                var exprElements = item.Descendants("expression").Select(reg => reg);
                if (exprElements.Count() > 0)
                {
                    foreach (var itemExpr in exprElements)
                    {
                        // Street expressions are kept verbatim, in file order.
                        isoCountry.StreetExpression.Add(itemExpr.Value);
                    }
                }

                m_Countries.Add(isoCountry);
            }

            // Sorting by ISO code means every FirstOrDefault below returns the lowest-coded
            // country when several countries match.
            m_Countries = m_Countries.OrderBy(c => c.ISOCode).ToList();

        }

        /// <summary>
        /// Gets the item.
        /// </summary>
        /// <param name="isoCode">ISO Code of a single country.</param>
        /// <returns>ISOCountry object.</returns>
        public BriveVik.GeoCoder.Common.Country.ISOCountry GetItem(int isoCode)
        {
            // Linear scan of the loaded list. Returns null when the code is unknown.
            var item = from country in m_Countries
                       where country.ISOCode == isoCode
                       select country;

            if (item.Count() == 0)
            {
                return null;
            }

            return item.FirstOrDefault();
        }

        /// <summary>
        /// Gets the item.
        /// </summary>
        /// <param name="countryName">Name of the country.</param>
        /// <returns>ISOCountry object.</returns>
        public BriveVik.GeoCoder.Common.Country.ISOCountry GetItem(string countryName)
        {
            // Input length alone picks the strategy. Exactly two characters are checked only
            // against two-letter shortcuts, and exactly three only against three-letter shortcuts,
            // with no fallback to names or numeric codes.
            if (string.IsNullOrEmpty(countryName))
            {
                return null;
            }

            // Two digit
            if (countryName.Length == 2)
            {
                return (from country in m_Countries
                        where country.TwoDigitShortcut.ToLowerInvariant() == countryName.ToLowerInvariant()
                        select country).FirstOrDefault();
            }
            // Three digit
            else if (countryName.Length == 3)
            {
                return (from country in m_Countries
                        where country.ThreeDigitShortcut.ToLowerInvariant() == countryName.ToLowerInvariant()
                        select country).FirstOrDefault();
            }
            else
            {
                // Longer input is compared case-insensitively, without trimming, to the name under
                // the current UI parent culture. A country lacking that key is compared by its
                // "en" name instead, so such countries need an "en" entry for the query to
                // succeed.
                var item = from country in m_Countries
                           where country.Names.ContainsKey(System.Globalization.CultureInfo.CurrentUICulture.Parent.Name)
                                ? country.Names[System.Globalization.CultureInfo.CurrentUICulture.Parent.Name].ToLowerInvariant() == countryName.ToLowerInvariant() : country.Names["en"].ToLowerInvariant() == countryName.ToLowerInvariant()
                           select country;

                if (item.Count() > 0)
                {
                    return item.FirstOrDefault();
                }
                else
                {
                    // Only if no name matched are the aliases searched, using the lowercased and
                    // trimmed input.
                    return (from country in m_Countries
                            where country.Values.Contains(countryName.ToLowerInvariant().Trim())
                            select country).FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Returns country code of an ISO country description.
        /// Matches country name by teh current used language setting or english definition. If nothing founds returns 0 for not matched.
        /// </summary>
        /// <param name="countryName">Name of the country.</param>
        /// <returns>Returns Country code or zero.</returns>
        public int MatchCountry(string countryName)
        {
            if (string.IsNullOrEmpty(countryName))
            {
                return 0;
            }

            // two digit
            if (countryName.Length == 2)
            {
                var ergTwo = from country in m_Countries
                             where country.TwoDigitShortcut.ToLowerInvariant() == countryName.ToLowerInvariant()
                             select country;

                if (ergTwo.FirstOrDefault() != null)
                {
                    return ergTwo.FirstOrDefault().ISOCode;
                }
                else
                {
                    return 0;
                }
            }
            // three digit
            else if (countryName.Length == 3)
            {
                // Three digits are converted and returned directly without consulting the list.
                // "276" returns 276 even if no such country is loaded, and "007" returns 7.
                if (char.IsDigit(countryName, 0) && char.IsDigit(countryName, 1) && char.IsDigit(countryName, 2))
                {
                    return System.Convert.ToInt32(countryName);
                }

                var ergThree = from country in m_Countries
                               where country.ThreeDigitShortcut.ToLowerInvariant() == countryName.ToLowerInvariant()
                               select country;
                if (ergThree.FirstOrDefault() != null)
                {
                    return ergThree.FirstOrDefault().ISOCode;
                }
                else
                {
                    return 0;
                }
            }

            // Unlike GetItem(string), a country that has the UI-culture key matches on either that
            // name or its "en" name. "Germany" therefore still matches under a German UI.
            var item = from country in m_Countries
                       where country.Names.ContainsKey(System.Globalization.CultureInfo.CurrentUICulture.Parent.Name)
                            ? country.Names[System.Globalization.CultureInfo.CurrentUICulture.Parent.Name].ToLowerInvariant() == countryName.ToLowerInvariant() || country.Names["en"].ToLowerInvariant() == countryName.ToLowerInvariant() : country.Names["en"].ToLowerInvariant() == countryName.ToLowerInvariant()
                       select country;

            if (item.Count() > 0)
            {
                return item.FirstOrDefault().ISOCode;
            }

            // The alias fallback uses the same normalization as GetItem(string).
            var erg = from country in m_Countries
                      where country.Values.Contains(countryName.ToLowerInvariant().Trim())
                      select country;

            if (erg.FirstOrDefault() != null)
            {
                return erg.FirstOrDefault().ISOCode;
            }

            // Zero signals "not matched" to callers.
            return 0;
        }


        /// <summary>
        /// Returns country code of an ISO country description.
        /// Matches country name by the given culture or english definition. If nothing founds returns 0 for not matched.
        /// </summary>
        /// <param name="countryName">Name of the country.</param>
        /// <param name="cultureParent">Name of the parent culture used for the name lookup.</param>
        /// <returns>Returns Country code or zero.</returns>
        public int MatchCountry(string countryName,string cultureParent)
        {
            if (string.IsNullOrEmpty(countryName))
            {
                return 0;
            }

            // two digit
            if (countryName.Length == 2)
            {
                var ergTwo = from country in m_Countries
                             where country.TwoDigitShortcut.ToLowerInvariant() == countryName.ToLowerInvariant()
                             select country;

                if (ergTwo.FirstOrDefault() != null)
                {
                    return ergTwo.FirstOrDefault().ISOCode;
                }
                else
                {
                    return 0;
                }
            }
            // three digit
            else if (countryName.Length == 3)
            {
                if (char.IsDigit(countryName, 0) && char.IsDigit(countryName, 1) && char.IsDigit(countryName, 2))
                {
                    return Convert.ToInt32(countryName);
                }

                var ergThree = from country in m_Countries
                               where country.ThreeDigitShortcut.ToLowerInvariant() == countryName.ToLowerInvariant()
                               select country;
                if (ergThree.FirstOrDefault() != null)
                {
                    return ergThree.FirstOrDefault().ISOCode;
                }
                else
                {
                    return 0;
                }
            }

            // Names are matched under the caller-supplied key. Unlike the one-argument overload,
            // "en" is tried only for countries that lack that key, so English names do not match
            // when the key exists.
            var item = from country in m_Countries
                       where country.Names.ContainsKey(cultureParent)
                            ? country.Names[cultureParent].ToLowerInvariant() == countryName.ToLowerInvariant() : country.Names["en"].ToLowerInvariant() == countryName.ToLowerInvariant()
                       select country;

            if (item.Count() > 0)
            {
                return item.FirstOrDefault().ISOCode;
            }

            var erg = from country in m_Countries
                      where country.Values.Contains(countryName.ToLowerInvariant().Trim())
                      select country;

            if (erg.FirstOrDefault() != null)
            {
                return erg.FirstOrDefault().ISOCode;
            }

            return 0;
        }


        /// <summary>
        /// Returns country name by a specic ISO country code.
        /// </summary>
        /// <param name="isoCode">ISO code of the country.</param>
        /// <returns>Country name or an empty string.</returns>
        public string MatchCountryByIso(string isoCode)
        {
            if (string.IsNullOrEmpty(isoCode))
            {
                return "";
            }

            // Not isocode or not a number parsable iso code
            int isoCodeNumber = 0;
            try
            {
                // Non-numeric or out-of-range text makes Convert.ToInt32 throw, and the catch
                // turns that into an empty result.
                isoCodeNumber = Convert.ToInt32(isoCode);
            }
            catch
            {
                return "";
            }

            // "0" and other zero strings are treated as no code.
            if (isoCodeNumber == 0)
            {
                return "";
            }

            var erg = from country in m_Countries
                      where country.ISOCode == isoCodeNumber
                      select country;

            if (erg.Count() == 0)
            {
                return "";
            }

            string countryName = "";

            // Returns the name in the current UI parent culture when present, otherwise the "en"
            // name.
            if (erg.FirstOrDefault().Names.ContainsKey(System.Globalization.CultureInfo.CurrentUICulture.Parent.Name))
            {
                countryName = erg.FirstOrDefault().Names[System.Globalization.CultureInfo.CurrentUICulture.Parent.Name];
            }
            else
            {
                countryName = erg.FirstOrDefault().Names["en"];
            }

            return countryName;
        }

        /// <summary>
        /// Returns an inter region name of a country
        /// </summary>
        /// <param name="countryName">Country name in various langs</param>
        /// <returns></returns>
        public string TranslateCountry(string countryName)
        {
            // First pass is an exact, case-sensitive match against the country's names in every
            // stored language. "Allemagne" stored under one language returns that country's name
            // in the current UI language.
            var ergFirst = from country in m_Countries
                           where country.Names.Values.Contains(countryName)
                           select country;

            if (ergFirst.FirstOrDefault() == null)
            {
                // Second pass searches the aliases with the lowercased and trimmed input.
                var erg2 = from country in m_Countries
                           where country.Values.Contains(countryName.ToLowerInvariant().Trim())
                           select country;

                if (erg2.FirstOrDefault() == null)
                {
                    // A literal marker string, not a localized name, is returned when neither pass
                    // matches.
                    return "Undefined";
                }

                if (erg2.FirstOrDefault().Names.ContainsKey(System.Globalization.CultureInfo.CurrentUICulture.Parent.Name))
                {
                    return erg2.FirstOrDefault().Names[System.Globalization.CultureInfo.CurrentUICulture.Parent.Name];
                }

                return erg2.FirstOrDefault().Names["en"];
            }

            if (ergFirst.FirstOrDefault().Names.ContainsKey(System.Globalization.CultureInfo.CurrentUICulture.Parent.Name))
            {
                return ergFirst.FirstOrDefault().Names[System.Globalization.CultureInfo.CurrentUICulture.Parent.Name];
            }

            return ergFirst.FirstOrDefault().Names["en"];
        }

        /// <summary>
        /// Gets the countries.
        /// </summary>
        /// <returns>List of countries.</returns>
        public List<string> GetCountries()
        {
            List<string> list = null;
            bool useDefault = false;
            try
            {
                // The query is deferred, so OrderBy and the indexer run at Count() inside the try.
                // If any single country lacks the UI-culture key, the whole list falls back to
                // English names.
                var localNames = (from country in m_Countries.OrderBy(country => country.Names[CultureInfo.CurrentUICulture.Parent.Name]) select country.Names[CultureInfo.CurrentUICulture.Parent.Name]);

                // An empty country list also ends here and yields an empty English list.
                if (localNames.Count() == 0)
                {
                    useDefault = true;
                }
                else
                {
                    list = localNames.ToList();
                }
            }
            catch
            {
                useDefault = true;
                TraceHelper.TraceError("GetCountries-Werte von " + CultureInfo.CurrentUICulture.Parent.Name + " nicht gefunden; UseDefault => EN", null, true);
            }

            if (useDefault)
            {
                // This runs outside the try, so a country without an "en" entry makes the
                // exception reach the caller.
                list = (from country in m_Countries.OrderBy(country => country.Names["en"]) select country.Names["en"]).ToList();
            }

            return list;
        }

        /// <summary>
        /// Gets the default country.
        /// </summary>
        /// <returns>Default country.</returns>
        public string GetDefaultCountry()
        {
            // Three attempts run in order, each only if the previous found nothing. With culture
            // en-US, "en" is compared to two-letter shortcuts, then "eng" to three-letter
            // shortcuts, then the region part "us" to two-letter shortcuts.
            var erg = from country in m_Countries
                      where country.TwoDigitShortcut.ToLowerInvariant() == CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToLowerInvariant()
                      select country;

            if (erg.Count() == 0)
            {
                erg = from country in m_Countries
                      where country.ThreeDigitShortcut.ToLowerInvariant() == CultureInfo.CurrentCulture.ThreeLetterISOLanguageName.ToLowerInvariant()
                      select country;
            }

            if (erg.Count() == 0)
            {
                // Names with more than two parts, such as a script-qualified culture, skip the
                // region step.
                string[] cultureNameParts = CultureInfo.CurrentCulture.Name.Split('-');
                if (cultureNameParts.Length == 2)
                {
                    erg = from country in m_Countries
                          where country.TwoDigitShortcut.ToLowerInvariant() == cultureNameParts[1].ToLowerInvariant()
                          select country;
                }
            }

            if (erg.Count() == 0)
            {
                // With no match, a fixed country name is returned in English under an English UI
                // and in German otherwise.
                if (CultureInfo.CurrentUICulture.Parent.Name.ToLowerInvariant() == "en")
                {
                    return "Germany";
                }
                else
                {
                    return "Deutschland";
                }
            }

            string countryName = "";

            if (erg.FirstOrDefault().Names.ContainsKey(CultureInfo.CurrentUICulture.Parent.Name))
            {
                countryName = erg.FirstOrDefault().Names[CultureInfo.CurrentUICulture.Parent.Name];
            }
            else
            {
                countryName = erg.FirstOrDefault().Names["en"];
            }

            return countryName;
        }

        /// <summary>
        /// Gets the zip length by iso code.
        /// </summary>
        /// <param name="isoCode">ISO Code of a single country.</param>
        /// <returns>Lenght of zip code.</returns>
        private int GetZipLengthByIsoCode(int isoCode)
        {
            // Returns 0 for an unknown code. CheckZipCode(DataTable, ...) then treats no value as
            // short and pads none.
            var item = from country in m_Countries
                       where country.ISOCode == isoCode
                       select country;

            if (item.FirstOrDefault() != null)
            {
                return item.FirstOrDefault().ZipLength;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Checks the zipcode and fill to left side
        /// if zipcode is not enough.
        /// </summary>
        /// <param name="source">Datatable of cleaned items.</param>
        /// <param name="ZipColumn">Column name for zipcodes.</param>
        /// <param name="isoCode">ISO Code for country.</param>
        /// <returns>Datatable.</returns>
        public DataTable CheckZipCode(DataTable source, string ZipColumn, int isoCode)
        {
            try
            {

                // An empty column name yields null rather than a table.
                if (string.IsNullOrEmpty(ZipColumn))
                {
                    return null;
                }

                // Receive zipcode length
                int zipLength = GetZipLengthByIsoCode(isoCode);

                // Clone copies only the schema, so the zip column's type can still be switched to
                // string before any row exists. An unknown column name fails here and is wrapped
                // by the catch below.
                DataTable dtResult = source.Clone();
                dtResult.Columns[ZipColumn].DataType = typeof(string);

                foreach (DataRow item in source.Rows)
                {
                    DataRow newRow = dtResult.NewRow();
                    // Copies the source values first; only the zip cell may then be replaced.
                    newRow.ItemArray = item.ItemArray;

                    // DBNull and empty values give an empty string and are left untouched.
                    if (!string.IsNullOrEmpty(item[ZipColumn].ToString()) && item[ZipColumn].ToString().Length > 0)
                    {
                        // Exactly one "0" is prefixed however short the value is. With zipLength
                        // 5, 1234 becomes "01234", but "123" becomes only "0123".
                        if (item[ZipColumn].ToString().Length < zipLength)
                        {
                            newRow[ZipColumn] = "0" + item[ZipColumn].ToString();
                        }
                    }

                    dtResult.Rows.Add(newRow);
                }

                return dtResult;
            }
            catch (Exception err)
            {
                // Any failure, including a null source, surfaces as one generic exception with the
                // original as its inner exception.
                throw new Exception("Checking zip-code failed!", err);
            }
        }

        /// <summary>
        /// Zip prüfung
        /// </summary>
        /// <param name="item">Geocoder item</param>
        /// <param name="defaultCountry">Land falls kein Land in der Adresse enthalten</param>
        public void CheckZipCode(GeoCoderItem item, string defaultCountry)
        {
            // Only the default country's CheckZipCode flag decides whether any check runs, even
            // when the address names a different country.
            ISOCountry isoDef = GetItem(defaultCountry);
            if (!isoDef.CheckZipCode)
            {
                return;
            }
            try
            {
                // A recognized address country replaces the default's rules. Lookup errors are
                // traced and the default rules stay in force.
                if (!string.IsNullOrEmpty(item.Address.CountryName))
                {
                    ISOCountry isoItem = GetItem(item.Address.CountryName);
                    if (isoItem != null)
                    {
                        isoDef = isoItem;
                    }
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex.Message, ex, true);
            }

            if (string.IsNullOrEmpty(item.Address.ZIP))
            {
                return;
            }

            // Inside the allowed length range, the ZIP can be flagged by the digit check and
            // shortened by UseMinZip. Outside it, the ZIP is padded or the item excluded.
            if (item.Address.ZIP.Length >= isoDef.MinZipLength && item.Address.ZIP.Length <= isoDef.MaxZipLength)
            {
                if (isoDef.IsZipOnlyDigit)
                {
                    string zip = item.Address.ZIP;
                    // The first non-digit excludes the item and stops the scan. Processing still
                    // continues into the UseMinZip step below.
                    for (int i = 0; i < zip.Length; i++)
                    {
                        if (!char.IsDigit(zip[i]))
                        {
                            TraceHelper.TraceError("Adresse während ZipPrüfung (ZipOnlyDigit) ausgeschlossen! " + item.Address.Street.Original + " " + item.Address.ZIP + " " + item.Address.City.Name, null, true);
                            item.IsExcluded = true;
                            break;
                        }
                    }
                }

                if (isoDef.UseMinZip)
                {
                    PaddingZip padding = isoDef.Padding;
                    // For truncation, Both and None behave like Left, meaning the leading
                    // characters are kept.
                    if (padding == PaddingZip.Both || padding == PaddingZip.None)
                    {
                        padding = PaddingZip.Left;
                    }

                    string zip = item.Address.ZIP;

                    if (padding == PaddingZip.Left)
                    {
                        // Both Substring calls stay in bounds because this branch guarantees the
                        // ZIP is at least MinZipLength long. With MinZipLength 4, "12345" becomes
                        // "1234" for Left and "2345" for Right.
                        zip = item.Address.ZIP.Substring(0, isoDef.MinZipLength);
                    }
                    else
                    {
                        zip = item.Address.ZIP.Substring(item.Address.ZIP.Length - isoDef.MinZipLength, isoDef.MinZipLength);
                    }

                    item.Address.ZIP = zip;
                }
            }
            else
            {
                // ungültige PLZ ergänzen 
                if (item.Address.ZIP.Length < isoDef.MinZipLength)
                {
                    // Zeros are added until MinZipLength is reached. With MinZipLength 5, "123"
                    // becomes "00123" for Left and "12300" for Right. For Both, left padding fills
                    // the gap, so the right loop below adds nothing.
                    if (isoDef.Padding == PaddingZip.Left || isoDef.Padding == PaddingZip.Both)
                    {
                        // von links auffüllen mit 0
                        TraceHelper.TraceError("Padding " + isoDef.Padding + " für Adresse! " + item.Address.Street.Original + " " + item.Address.ZIP + " " + item.Address.City.Name + "; Land: " + item.Address.CountryName, null, true);
                        int missingLeft = isoDef.MinZipLength - item.Address.ZIP.Length;
                        for (int i = 0; i < missingLeft; i++)
                        {
                            item.Address.ZIP = "0" + item.Address.ZIP;
                        }
                    }
                    if (isoDef.Padding == PaddingZip.Right || isoDef.Padding == PaddingZip.Both)
                    {
                        // von rechts auffüllen mit 0
                        TraceHelper.TraceError("Padding " + isoDef.Padding + " für Adresse! " + item.Address.Street.Original + " " + item.Address.ZIP + " " + item.Address.City.Name + "; Land: " + item.Address.CountryName, null, true);
                        int missingRight = isoDef.MinZipLength - item.Address.ZIP.Length;
                        for (int i = 0; i < missingRight; i++)
                        {
                            item.Address.ZIP = item.Address.ZIP + "0";
                        }
                    }
                }

                // With no padding rule, any out-of-range ZIP is excluded. A too-long ZIP with any
                // other padding value passes through unchanged and is not excluded.
                if (isoDef.Padding == PaddingZip.None)
                {
                    // sonst ausschliessen
                    TraceHelper.TraceError("Adresse während ZipPrüfung (zip >= min && zip <= max) ausgeschlossen! " + item.Address.Street.Original + " " + item.Address.ZIP + " " + item.Address.City.Name + "; Land: " + item.Address.CountryName, null, true);
                    item.IsExcluded = true;
                }
            }
        }
    }
}
