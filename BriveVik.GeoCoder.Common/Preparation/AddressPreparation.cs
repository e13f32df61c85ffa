/*
 * Loads address rewrite rules and street exclusion entries from AddressSpecialCaseDefinition.xml
 * in Path and applies them to geocoder input. LoadFile fills both collections. Prepare rewrites
 * city and street names on a clone of an address and retokenizes it. PrepareString reduces a
 * string to a lowercase form without spaces or accents for comparison. CheckForExclusion flags
 * items whose street matches an exclusion entry. Once a missing file has cleared IsLoaded, all
 * three return their input unchanged; before LoadFile they run with empty rule lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace BriveVik.GeoCoder.Common.Preparation
{
    public class AddressPreparation
    {
        private AddressPreparationItemCollection m_collection;
        private ExcludeItemCollection m_ExcludeList;
        /// <summary>
        /// Starts true and is set false only when the definition file is missing; nothing in this
        /// class sets it back to true.
        /// </summary>
        private bool IsLoaded = true;
        private string m_Path = "";

        public AddressPreparation()
        {
            m_collection = new AddressPreparationItemCollection();
            m_ExcludeList = new ExcludeItemCollection();
            // Defaults to the Windows Forms application's startup folder. Set Path before LoadFile
            // to read the file from elsewhere.
            m_Path = System.Windows.Forms.Application.StartupPath;
        }

        public string Path
        {
            get
            {
                return m_Path;
            }
            set
            {
                m_Path = value;
            }
        }

        public AddressPreparationItemCollection Items
        {
            get
            {
                return m_collection;
            }
        }

        public ExcludeItemCollection ExcludeList
        {
            get
            {
                return m_ExcludeList;
            }
        }

        /// <summary>
        /// Returns at once when rules are already loaded and IsLoaded holds, so the file is read
        /// again only after Items has been cleared or when nothing was loaded.
        /// </summary>
        public void LoadFile()
        {
            if (Items.Count > 0)
            {
                if (IsLoaded)
                {
                    return;
                }
            }
            string file = System.IO.Path.Combine(m_Path, "AddressSpecialCaseDefinition.xml");
            if (!File.Exists(file))
            {
                // Cleared before throwing, which switches Prepare, PrepareString and
                // CheckForExclusion to pass-through.
                IsLoaded = false;
                throw new FileNotFoundException("AddressSpecialCaseDefinition.xml");
            }
            Items.Clear();
            ExcludeList.Clear();
            BriveVik.GeoCoder.Common.Country.ISOCountryManager countryMgr = new BriveVik.GeoCoder.Common.Country.ISOCountryManager();
            countryMgr.LoadCountries();
            try
            {
                var root = XElement.Load(file, LoadOptions.PreserveWhitespace);

                // The query is deferred and first runs in Count(). A missing required attribute or
                // element, or a value that is not a number or boolean, throws there and is logged
                // by the catch below, and then no definitions are added. checkKeyValuePair is
                // optional and defaults to false.
                var items =
                    from d in root.Descendants("definition")
                    select new AddressPreparationItem
                    {
                        ID = Convert.ToInt32(d.Attribute("id").Value),
                        CountryISO = Convert.ToInt32(d.Attribute("countryISO").Value),
                        Country = countryMgr.MatchCountryByIso(d.Attribute("countryISO").Value),
                        UseLowerCase = Convert.ToBoolean(d.Attribute("useLowerCase").Value),
                        CheckKeyValuePair = d.Attribute("checkKeyValuePair") != null ? Convert.ToBoolean(d.Attribute("checkKeyValuePair").Value) : false,
                        Search = d.Element("searchFor").Value,
                        Replace = d.Element("replaceWith").Value
                    };

                if (items.Count() > 0)
                {
                    m_collection.AddRange(items);
                }

                // If an exclude entry fails to parse here, the definitions added above stay in
                // place.
                var excludeItems =
                    from e in root.Descendants("exclude")
                    select new ExcludeItem
                    {
                        ID = Convert.ToInt32(e.Attribute("id").Value),
                        CountryISO = Convert.ToInt32(e.Attribute("countryISO").Value),
                        Country = countryMgr.MatchCountryByIso(e.Attribute("countryISO").Value),
                        UseLowerCase = Convert.ToBoolean(e.Attribute("useLowerCase").Value),
                        Value = e.Attribute("value").Value
                    };
                if (excludeItems.Count() > 0)
                {
                    m_ExcludeList.AddRange(excludeItems);
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, not rethrown, so the caller goes on with whatever was added
                // before the failure.
                BriveVik.Common.Logging.TraceHelper.TraceError(ex, true);
            }
        }

        /// <summary>
        /// Works on a clone, so the caller's address keeps its names. Rules are applied in file
        /// order, each to the result of the ones before it.
        /// </summary>
        public Address.Address Prepare(Address.Address address)
        {
            if (!IsLoaded)
            {
                return address;
            }
            Address.Address modifyAddress = address.Clone();

            // Uses only the rules for the address's country. When none match that country, every
            // rule is applied.
            var itms = m_collection.Where(itm => itm.CountryISO == modifyAddress.CountryISO);
            if (itms.Count() == 0)
            {
                itms = m_collection;
            }

            foreach (AddressPreparationItem item in itms)
            {
                #region  Stadt

                if (!string.IsNullOrEmpty(modifyAddress.City.Name))
                {
                    // A case-sensitive match replaces every occurrence and leaves the rest of the
                    // name as it was.
                    if (modifyAddress.City.Name.Contains(item.Search))
                    {
                        modifyAddress.City.Name = modifyAddress.City.Name.Replace(item.Search, item.Replace);
                    }
                    else if (item.UseLowerCase)
                    {
                        // With UseLowerCase the whole name is lowercased, not only the match. For
                        // example, "Frankfurt Am Main" with Search "am main" and Replace "a. M."
                        // fails the exact test and becomes "frankfurt a. m.".
                        string city = modifyAddress.City.Name.ToLowerInvariant();
                        if (city.Contains(item.Search.ToLower()))
                        {
                            modifyAddress.City.Name = city.Replace(item.Search.ToLower(), item.Replace.ToLower());
                        }
                    }
                }

                #endregion Stadt

                #region  Straße

                if (!string.IsNullOrEmpty(modifyAddress.Street.Name))
                {
                    if (modifyAddress.Street.Name.Contains(item.Search))
                    {
                        modifyAddress.Street.Name = modifyAddress.Street.Name.Replace(item.Search, item.Replace);
                    }
                    else if (item.CheckKeyValuePair)
                    {
                        // CheckKeyValuePair swaps the first case-insensitive occurrences of Search
                        // and Replace in place and keeps the casing of the rest. It takes
                        // precedence over UseLowerCase and applies to streets only. With Search
                        // "str." and Replace "straße", "HauptStr." becomes "Hauptstraße".
                        string street = modifyAddress.Street.Name.ToLowerInvariant();
                        bool searchContains = street.Contains(item.Search.ToLower());
                        bool searchReplaceContains = street.Contains(item.Replace.ToLower());
                        if (searchContains)
                        {
                            // Indexes come from the lowercased copy but are applied to the
                            // original name, which lines up only while lowercasing keeps the
                            // length.
                            int index = street.IndexOf(item.Search.ToLower());
                            modifyAddress.Street.Name = modifyAddress.Street.Name.Remove(index, item.Search.Length).Insert(index, item.Replace);
                        }
                        if (searchReplaceContains)
                        {
                            int index = street.IndexOf(item.Replace.ToLower());
                            // The swap above, when in front of it, has moved the text by the
                            // length difference.
                            if (searchContains && index > street.IndexOf(item.Search.ToLower()))
                            {
                                // Example with Search "str." and Replace "straße": "Str. 1 Straße"
                                // first becomes "straße 1 Straße". The Replace text, found at 7 in
                                // the lowercased copy, moves to 9. The second swap then yields
                                // "straße 1 str.".
                                index += item.Replace.Length - item.Search.Length;
                            }
                            modifyAddress.Street.Name = modifyAddress.Street.Name.Remove(index, item.Replace.Length).Insert(index, item.Search);
                        }
                    }
                    else if (item.UseLowerCase)
                    {
                        string street = modifyAddress.Street.Name.ToLowerInvariant();
                        if (street.Contains(item.Search.ToLower()))
                        {
                            modifyAddress.Street.Name = street.Replace(item.Search.ToLower(), item.Replace.ToLower());
                        }
                    }
                }

                #endregion Straße
            }
            // Renaming does not rebuild tokens, so both names are retokenized here. House number
            // tokens are left as Clone built them.
            modifyAddress.City.SetTokens();
            modifyAddress.Street.SetTokens();
            return modifyAddress;
        }

        /// <summary>
        /// Null or empty values come back unchanged. Otherwise every rule is applied in lowercase,
        /// regardless of country and flags, and then spaces and diacritics are removed. With no
        /// matching rule, "Bad Dürkheim" becomes "baddurkheim"; ß has no decomposition and stays.
        /// </summary>
        public string PrepareString(string value)
        {
            if (!IsLoaded)
            {
                return value;
            }
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            string result = "";

            result = value.ToLowerInvariant();
            if (!string.IsNullOrEmpty(value))
            {
                foreach (AddressPreparationItem item in m_collection)
                {
                    if (result.Contains(item.Search.ToLowerInvariant()))
                    {
                        result = result.Replace(item.Search.ToLowerInvariant(), item.Replace.ToLowerInvariant());
                    }
                }
            }
            result = result.Replace(" ", "").ToLowerInvariant();
            // FormD splits letters such as ü into a base letter and a combining mark. Dropping
            // NonSpacingMark characters and recomposing with FormC leaves the base letters.
            result = new string(result.Normalize(NormalizationForm.FormD).Where(ch => CharUnicodeInfo.GetUnicodeCategory(ch) != UnicodeCategory.NonSpacingMark).ToArray()).Normalize(NormalizationForm.FormC);
            return result;
        }

        /// <summary>
        /// Prüft ob eine Adresse auf die Blocklist gehört. Dabei werden nur die Straße geprüft.
        /// </summary>
        /// <param name="itmAddress"></param>
        public void CheckForExclusion(GeoCoderItem itmAddress)
        {
            if (!IsLoaded)
            {
                return;
            }
            foreach (ExcludeItem excluded in m_ExcludeList)
            {
                if (itmAddress.Address.Street.Name.Contains(excluded.Value))
                {
                    itmAddress.IsExcluded = true;
                    return;
                }
                if (excluded.UseLowerCase && itmAddress.Address.Street.Name.ToLower().Contains(excluded.Value.ToLower()))
                {
                    itmAddress.IsExcluded = true;
                    return;
                }
                // For a value with spaces, finding any one of its words in the street is enough:
                // "Am Markt" flags "Marktplatz". IsExcluded is only set here, never cleared, so an
                // item flagged earlier stays flagged and skips this word check.
                if (!itmAddress.IsExcluded)
                {
                    if (excluded.Value.Contains(" "))
                    {
                        string[] values = excluded.Value.Split(' ');
                        if (values.Length > 0)
                        {
                            foreach (string value in values)
                            {
                                if (itmAddress.Address.Street.Name.Contains(value))
                                {
                                    itmAddress.IsExcluded = true;
                                    // break ends only the word loop. Later entries still run their
                                    // whole-value checks and return.
                                    break;
                                }
                                else if (excluded.UseLowerCase)
                                {
                                    if (itmAddress.Address.Street.Name.ToLower().Contains(value.ToLower()))
                                    {
                                        itmAddress.IsExcluded = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// One rewrite rule from a "definition" element. Prepare uses CountryISO to pick rules.
    /// UseLowerCase allows a case-insensitive match that lowercases the whole name.
    /// CheckKeyValuePair makes Prepare swap Search and Replace in street names.
    /// </summary>
    public class AddressPreparationItem
    {
        public AddressPreparationItem() { }

        public int ID { get; set; }

        public int CountryISO { get; set; }

        public string Country { get; set; }

        public bool UseLowerCase { get; set; }

        public bool CheckKeyValuePair { get; set; }

        public string Search { get; set; }

        public string Replace { get; set; }
    }
}
