/*
 * Holds GeoCoderItem objects in the list that CollectionBase keeps. Typed add, insert, set and
 * remove calls pass through OnValidate, which admits only instances whose runtime type is exactly
 * GeoCoderItem. Serialize turns each item into a nested XElement tree holding its input address
 * and its results, with their ratings, enrichments and coordinates. DeSerialize walks such a tree
 * by element name and appends the rebuilt items to whatever the collection already holds. Copy and
 * Clone fill a new collection with the same items in the same order, and the generic enumerator
 * yields them in list order.
 */
using BriveVik.Common.Logging;
using BriveVik.GeoCoder.Common.Address;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace BriveVik.GeoCoder.Common
{
    /// <summary>
    /// Implementing IEnumerable&lt;GeoCoderItem&gt; gives foreach and LINQ typed items, while the
    /// non-generic enumeration inherited from CollectionBase stays reachable through the
    /// IEnumerable interface.
    /// </summary>
    public class GeoCoderItemCollection : System.Collections.CollectionBase, System.Collections.Generic.IEnumerable<GeoCoderItem>, ICloneable
    {
        #region Public Properties
        /// <summary>
        /// Reads cast the stored object back to GeoCoderItem. Writes go through the List wrapper,
        /// so OnValidate and OnSet run first. In both directions an index outside 0..Count-1 throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public GeoCoderItem this[int index]
        {
            get
            {
                return (GeoCoderItem)this.List[index];
            }
            set
            {
                this.List[index] = value;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns the zero-based position of the appended item, e.g. 3 when the collection held
        /// three items; the item is validated before it is stored.
        /// </summary>
        public int Add(GeoCoderItem value)
        {
            return this.List.Add(value);
        }

        /// <summary>
        /// Appends the items in list order through List.Add, so each one is validated. A
        /// List&lt;GeoCoderItem&gt; argument binds to this overload rather than the IEnumerable
        /// one, as Clone's call does. If an item is rejected part way, the items before it stay
        /// added.
        /// </summary>
        public int AddRange(System.Collections.Generic.List<GeoCoderItem> values)
        {
            int indexResult = 0;
            foreach (GeoCoderItem addressItem in values)
            {
                this.List.Add(addressItem);
            }
            return indexResult;
        }
        /// <summary>
        /// Takes the same appending path for any sequence. The sequence is enumerated once, during
        /// the loop, so a lazy LINQ query passed here runs only at that point.
        /// </summary>
        public void AddRange(IEnumerable<GeoCoderItem> values)
        {
            foreach (GeoCoderItem addressItem in values)
            {
                this.List.Add(addressItem);
            }
        }

        /// <summary>
        /// Matching uses the item's Equals, which is reference equality unless GeoCoderItem
        /// overrides it; an absent item gives -1.
        /// </summary>
        public int IndexOf(GeoCoderItem value)
        {
            return this.List.IndexOf(value);
        }

        /// <summary>
        /// The index may range from 0 to Count inclusive, where Count appends at the end; any other
        /// value throws ArgumentOutOfRangeException.
        /// </summary>
        public void Insert(int index, GeoCoderItem value)
        {
            this.List.Insert(index, value);
        }

        /// <summary>
        /// The item is validated first, and CollectionBase throws ArgumentException when no equal
        /// item is found, instead of ignoring the call.
        /// </summary>
        public void Remove(GeoCoderItem value)
        {
            this.List.Remove(value);
        }

        /// <summary>
        /// Unlike Add and Remove, this lookup does not run OnValidate, so any value can be queried.
        /// </summary>
        public bool Contains(GeoCoderItem value)
        {
            return this.List.Contains(value);
        }

        /// <summary>
        /// Builds the new collection through Add, so every item is validated again. No item is
        /// cloned here, and adding to or removing from the copy leaves this collection's membership
        /// unchanged.
        /// </summary>
        public GeoCoderItemCollection Copy()
        {
            GeoCoderItemCollection collection = new GeoCoderItemCollection();
            foreach (GeoCoderItem item in List)
            {
                collection.Add(item);
            }
            return collection;
        }
        #endregion

        #region Protected Methods
        protected override void OnInsert(int index, object value)
        { }

        protected override void OnRemove(int index, object value)
        { }
        protected override void OnSet(int index, object oldValue, object newValue)
        { }

        /// <summary>
        /// The check compares exact types, so an instance of a class derived from GeoCoderItem is
        /// rejected with ArgumentException. A null value throws NullReferenceException from
        /// GetType, because this override replaces the base null check.
        /// </summary>
        protected override void OnValidate(object value)
        {
            if (value.GetType() != typeof(GeoCoderItem))
            {
                throw new System.ArgumentException("value must be of type GeoCoderItem.", "value");
            }
        }
        #endregion

        #region XML Serializing & DeSerializing
        /// <summary>
        /// Builds one child element per item under tagName. Any exception is traced and passed on
        /// to the caller, so no element cut short at a failing item is returned.
        /// </summary>
        public System.Xml.Linq.XElement Serialize(string tagName)
        {
            // For an empty collection only this root element, named tagName, is returned.
            System.Xml.Linq.XElement geoCoderItemCollectionElement = new System.Xml.Linq.XElement(tagName);
            try
            {
                foreach (GeoCoderItem geoCoderItem in this)
                {
                    // The flag attributes are written through XmlConvert as lowercase true or
                    // false, which DeSerialize reads back with Convert.ToBoolean.
                    System.Xml.Linq.XElement geoCoderItemElement =
                        new System.Xml.Linq.XElement("GeoCoderItem",
                            new System.Xml.Linq.XAttribute("IsModified", geoCoderItem.IsModified),
                            new System.Xml.Linq.XAttribute("IsProcessed", geoCoderItem.IsProcessed),
                            new System.Xml.Linq.XAttribute("IsProcessedByResolution", geoCoderItem.IsProcessedByResolution),
                            new System.Xml.Linq.XAttribute("IsResultByConflictResolution", geoCoderItem.IsResultByConflictResolution)
                            );
                    System.Xml.Linq.XElement addressElement = new System.Xml.Linq.XElement("Address");
                    // A null string property yields an empty element rather than no element, so
                    // DeSerialize reads it back as an empty string, not null.
                    addressElement.Add(new System.Xml.Linq.XElement("Key", geoCoderItem.Address.Key));
                    System.Xml.Linq.XElement streetElement = new System.Xml.Linq.XElement("Street",
                        new System.Xml.Linq.XAttribute("EqualInPercentage", geoCoderItem.Address.Street.EqualInPercentage));
                    streetElement.Add(new System.Xml.Linq.XElement("Name", geoCoderItem.Address.Street.Name));
                    streetElement.Add(new System.Xml.Linq.XElement("Original", geoCoderItem.Address.Street.Original));
                    streetElement.Add(new System.Xml.Linq.XElement("Normalized", geoCoderItem.Address.Street.Normalized));
                    // TokenCount is taken from the property rather than counted from the Token
                    // children; DeSerialize rebuilds Tokens from the children alone and does not
                    // read this attribute.
                    System.Xml.Linq.XElement streetTokenRootElement = new System.Xml.Linq.XElement("Tokens",
                        new System.Xml.Linq.XAttribute("TokenCount", geoCoderItem.Address.Street.TokenCount));
                    foreach (string token in geoCoderItem.Address.Street.Tokens)
                    {
                        streetTokenRootElement.Add(new System.Xml.Linq.XElement("Token", token));
                    }
                    streetElement.Add(streetTokenRootElement);
                    // The wrapper and its inner value share the name Housenumber, and DeSerialize
                    // relies on this nesting by reading Street/Housenumber/Housenumber and
                    // Street/Housenumber/Extension; the two Has attributes are not read back.
                    System.Xml.Linq.XElement houseNumberElement = new System.Xml.Linq.XElement("Housenumber",
                        new System.Xml.Linq.XAttribute("HasHousenumber", geoCoderItem.Address.Street.HasHousenumber),
                        new System.Xml.Linq.XAttribute("HasExtension", geoCoderItem.Address.Street.HasExtension));
                    houseNumberElement.Add(new System.Xml.Linq.XElement("Housenumber", geoCoderItem.Address.Street.Housenumber));
                    houseNumberElement.Add(new System.Xml.Linq.XElement("Extension", geoCoderItem.Address.Street.HousenumberExtension));
                    streetElement.Add(houseNumberElement);

                    addressElement.Add(streetElement);
                    addressElement.Add(new System.Xml.Linq.XElement("ZIP", geoCoderItem.Address.ZIP));
                    System.Xml.Linq.XElement cityElement = new System.Xml.Linq.XElement("City",
                        new System.Xml.Linq.XAttribute("EqualInPercentage", geoCoderItem.Address.City.EqualInPercentage)
                        );
                    cityElement.Add(new System.Xml.Linq.XElement("Name", geoCoderItem.Address.City.Name));
                    cityElement.Add(new System.Xml.Linq.XElement("Normalized", geoCoderItem.Address.City.Normalized));
                    System.Xml.Linq.XElement cityRootTokenElement = new System.Xml.Linq.XElement("Tokens",
                        new System.Xml.Linq.XAttribute("TokenCount", geoCoderItem.Address.City.TokenCount));
                    foreach (string token in geoCoderItem.Address.City.Tokens)
                    {
                        cityRootTokenElement.Add(new System.Xml.Linq.XElement("Token", token));
                    }
                    cityElement.Add(cityRootTokenElement);

                    addressElement.Add(cityElement);
                    addressElement.Add(new System.Xml.Linq.XElement("Province", geoCoderItem.Address.Province));
                    // XAttribute throws ArgumentNullException on a null value, so a null
                    // CountryName aborts the whole call through the catch below.
                    addressElement.Add(new System.Xml.Linq.XElement("Country",
                        new System.Xml.Linq.XAttribute("Name", geoCoderItem.Address.CountryName),
                        new System.Xml.Linq.XAttribute("ISO", geoCoderItem.Address.CountryISO)));
                    geoCoderItemElement.Add(addressElement);
                    // Results is written even when the item has none, so DeSerialize finds this
                    // element for every item written here.
                    System.Xml.Linq.XElement resultRootElement = new System.Xml.Linq.XElement("Results");
                    foreach (BriveVik.GeoCoder.Common.Result.Result resultEntry in geoCoderItem.Results)
                    {
                        // IsModified and IsEmpty are restored by DeSerialize, but HasRated is only
                        // written.
                        System.Xml.Linq.XElement resultElement = new System.Xml.Linq.XElement("Result",
                            new System.Xml.Linq.XAttribute("IsModified", resultEntry.IsModified),
                            new System.Xml.Linq.XAttribute("IsEmpty", resultEntry.IsEmpty),
                            new System.Xml.Linq.XAttribute("HasRated", resultEntry.HasRated));
                        // Because of this distinct name, DeSerialize's search for Address
                        // descendants of the item never matches a result's address.
                        System.Xml.Linq.XElement resultAddressElement = new System.Xml.Linq.XElement("ResultAddress");
                        resultAddressElement.Add(new System.Xml.Linq.XElement("Key", resultEntry.Address.Key));
                        System.Xml.Linq.XElement resultStreetElement =
                            new System.Xml.Linq.XElement("Street",
                                new System.Xml.Linq.XAttribute("EqualInPercentage", resultEntry.Address.Street.EqualInPercentage));

                        resultStreetElement.Add(new System.Xml.Linq.XElement("Name", resultEntry.Address.Street.Name));
                        resultStreetElement.Add(new System.Xml.Linq.XElement("Original", resultEntry.Address.Street.Original));
                        resultStreetElement.Add(new System.Xml.Linq.XElement("Normalized", resultEntry.Address.Street.Normalized));
                        System.Xml.Linq.XElement resultStreetRootTokenElement = new System.Xml.Linq.XElement("Tokens",
                            new System.Xml.Linq.XAttribute("TokenCount", resultEntry.Address.Street.TokenCount));
                        foreach (string token in resultEntry.Address.Street.Tokens)
                        {
                            resultStreetRootTokenElement.Add(new System.Xml.Linq.XElement("Token", token));
                        }
                        resultStreetElement.Add(resultStreetRootTokenElement);
                        System.Xml.Linq.XElement resultHouseNumberElement = new System.Xml.Linq.XElement("Housenumber",
                            new System.Xml.Linq.XAttribute("HasHousenumber", resultEntry.Address.Street.HasHousenumber),
                            new System.Xml.Linq.XAttribute("HasExtension", resultEntry.Address.Street.HasExtension));
                        resultHouseNumberElement.Add(new System.Xml.Linq.XElement("Housenumber", resultEntry.Address.Street.Housenumber));
                        resultHouseNumberElement.Add(new System.Xml.Linq.XElement("Extension", resultEntry.Address.Street.HousenumberExtension));
                        resultStreetElement.Add(resultHouseNumberElement);

                        resultAddressElement.Add(resultStreetElement);
                        resultAddressElement.Add(new System.Xml.Linq.XElement("ZIP", resultEntry.Address.ZIP));
                        System.Xml.Linq.XElement resultCityElement =
                            new System.Xml.Linq.XElement("City",
                                new System.Xml.Linq.XAttribute("EqualInPercentage", resultEntry.Address.City.EqualInPercentage)
                                );
                        resultCityElement.Add(new System.Xml.Linq.XElement("Name", resultEntry.Address.City.Name));
                        resultCityElement.Add(new System.Xml.Linq.XElement("Normalized", resultEntry.Address.City.Normalized));
                        System.Xml.Linq.XElement resultCityRootTokenElement = new System.Xml.Linq.XElement("Tokens",
                            new System.Xml.Linq.XAttribute("TokenCount", resultEntry.Address.City.TokenCount));
                        foreach (string token in resultEntry.Address.City.Tokens)
                        {
                            resultCityRootTokenElement.Add(new System.Xml.Linq.XElement("Token", token));
                        }
                        resultCityElement.Add(resultCityRootTokenElement);
                        resultAddressElement.Add(resultCityElement);
                        resultAddressElement.Add(new System.Xml.Linq.XElement("Province", resultEntry.Address.Province));
                        resultAddressElement.Add(new System.Xml.Linq.XElement("Country",
                            new System.Xml.Linq.XAttribute("Name", resultEntry.Address.CountryName),
                            new System.Xml.Linq.XAttribute("ISO", resultEntry.Address.CountryISO)));
                        resultElement.Add(resultAddressElement);
                        // FullRating is written as an attribute, but DeSerialize reads only the
                        // Rating children.
                        System.Xml.Linq.XElement resultRatingRootElement =
                            new System.Xml.Linq.XElement("Ratings", new System.Xml.Linq.XAttribute("FullRating", resultEntry.FullRatingPercent));
                        // Each rating pair becomes a Rating element with Name and Value
                        // attributes, and the integer value is parsed back with Convert.ToInt32.
                        foreach (KeyValuePair<string, int> value in resultEntry.Ratings)
                        {
                            resultRatingRootElement.Add
                                (new System.Xml.Linq.XElement("Rating", new System.Xml.Linq.XAttribute("Name", value.Key),
                                    new System.Xml.Linq.XAttribute("Value", value.Value)));
                        }
                        resultElement.Add(resultRatingRootElement);
                        System.Xml.Linq.XElement resultEnrichmentRootElement =
                            new System.Xml.Linq.XElement("Enrichments");
                        // Enrichment names and values are written as attributes, so a null value
                        // here throws and aborts the call just as CountryName does.
                        foreach (KeyValuePair<string, string> value in resultEntry.DataEnrichment)
                        {
                            resultEnrichmentRootElement.Add
                                (new System.Xml.Linq.XElement("Enrichment", new System.Xml.Linq.XAttribute("Name", value.Key),
                                    new System.Xml.Linq.XAttribute("Value", value.Value)));
                        }
                        resultElement.Add(resultEnrichmentRootElement);

                        // Doubles are formatted through XmlConvert, which does not depend on
                        // culture, matching the invariant-culture parsing in DeSerialize; the
                        // element name is read back spelled exactly as written.
                        resultElement.Add(new System.Xml.Linq.XElement("CalculatedtDistance", resultEntry.CalculatedtDistance));
                        resultElement.Add(new System.Xml.Linq.XElement("Latitude", resultEntry.Latitude));
                        resultElement.Add(new System.Xml.Linq.XElement("Longitude", resultEntry.Longitude));
                        // Enum content is written as its ToString name, which Enum.Parse in
                        // DeSerialize turns back into the member.
                        resultElement.Add(new System.Xml.Linq.XElement("Quality", resultEntry.Quality));
                        resultElement.Add(new System.Xml.Linq.XElement("State", resultEntry.State));
                        // GeoDate is written in XML date form with its kind and read back the
                        // same way.
                        resultElement.Add(new System.Xml.Linq.XElement("GeoDate", resultEntry.GeoDate));
                        resultRootElement.Add(resultElement);
                    }
                    geoCoderItemElement.Add(resultRootElement);
                    // The item's State is written here, but DeSerialize does not read it.
                    geoCoderItemElement.Add(new System.Xml.Linq.XElement("State", geoCoderItem.State));
                    geoCoderItemCollectionElement.Add(geoCoderItemElement);
                }

            }
            catch (Exception ex)
            {
                // The error is traced with the second argument false, and then the bare throw
                // rethrows the same exception, keeping its original stack trace.
                TraceHelper.TraceError(ex, false);
                throw;
            }
            return geoCoderItemCollectionElement;
        }
        /// <summary>
        /// Appends to the current content rather than replacing it, so calling this twice with the
        /// same element adds every item twice. Descendants finds GeoCoderItem elements at any depth
        /// below elementCollection, in document order.
        /// </summary>
        public void DeSerialize(System.Xml.Linq.XElement elementCollection)
        {
            System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> descendants =
                              from itm in elementCollection.Descendants("GeoCoderItem")
                              select itm;
            // When there is no GeoCoderItem element the collection is left unchanged. Count() runs
            // the query once, and the foreach below runs it again.
            if (descendants.Count() == 0)
            {
                return;
            }
            foreach (System.Xml.Linq.XElement geoCoderItemElement in descendants)
            {
                GeoCoderItem geoCoderItem = new GeoCoderItem();
                // A missing attribute makes Attribute return null, and the .Value access then
                // throws NullReferenceException; items from earlier elements are already added by
                // then.
                geoCoderItem.IsProcessed = Convert.ToBoolean(geoCoderItemElement.Attribute("IsProcessed").Value);
                geoCoderItem.IsModified = Convert.ToBoolean(geoCoderItemElement.Attribute("IsModified").Value);
                geoCoderItem.IsProcessedByResolution = Convert.ToBoolean(geoCoderItemElement.Attribute("IsProcessedByResolution").Value);
                geoCoderItem.IsResultByConflictResolution = Convert.ToBoolean(geoCoderItemElement.Attribute("IsResultByConflictResolution").Value);
                System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> addressEntry =
                    from a in geoCoderItemElement.Descendants("Address")
                    select a;
                // When there is no Address element, this method does not assign
                // geoCoderItem.Address.
                if (addressEntry.Count() > 0)
                {
                    Address.Address newAddress = new Address.Address();
                    // Each ElementAt(0) call runs the Descendants query again. The first match is
                    // the item's own address, because result addresses are named ResultAddress.
                    newAddress.Key = addressEntry.ElementAt(0).Element("Key").Value;
                    newAddress.ZIP = addressEntry.ElementAt(0).Element("ZIP").Value;
                    newAddress.Province = addressEntry.ElementAt(0).Element("Province").Value;
                    newAddress.CountryName = addressEntry.ElementAt(0).Element("Country").Attribute("Name").Value;
                    // CountryISO is parsed as Int32 using the current culture, and text that is
                    // not an integer throws FormatException.
                    newAddress.CountryISO = Convert.ToInt32(addressEntry.ElementAt(0).Element("Country").Attribute("ISO").Value);
                    // Percentages are parsed with the invariant number format, matching what
                    // Serialize writes; e.g. "87.5" parses as 87.5 even where the current culture
                    // uses a comma as the decimal separator.
                    newAddress.Street.EqualInPercentage = Convert.ToSingle(addressEntry.ElementAt(0).Element("Street").Attribute("EqualInPercentage").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    newAddress.Street.Name = addressEntry.ElementAt(0).Element("Street").Element("Name").Value;
                    newAddress.Street.Normalized = addressEntry.ElementAt(0).Element("Street").Element("Normalized").Value;
                    newAddress.Street.Original = addressEntry.ElementAt(0).Element("Street").Element("Original").Value;
                    newAddress.Street.Housenumber = addressEntry.ElementAt(0).Element("Street").Element("Housenumber").Element("Housenumber").Value;
                    newAddress.Street.HousenumberExtension = addressEntry.ElementAt(0).Element("Street").Element("Housenumber").Element("Extension").Value;
                    System.Collections.Generic.List<string> newStreetTokenList = new System.Collections.Generic.List<string>();
                    // Descendants("Token") under Street collects the Tokens/Token children in
                    // document order. The Housenumber branch holds no Token elements, so nothing
                    // else is picked up.
                    foreach (System.Xml.Linq.XElement newStreetToken in addressEntry.ElementAt(0).Element("Street").Descendants("Token"))
                    {
                        newStreetTokenList.Add(newStreetToken.Value);
                    }
                    newAddress.Street.Tokens = newStreetTokenList.ToArray();

                    newAddress.City.EqualInPercentage = Convert.ToSingle(addressEntry.ElementAt(0).Element("City").Attribute("EqualInPercentage").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    newAddress.City.Normalized = addressEntry.ElementAt(0).Element("City").Element("Normalized").Value;
                    newAddress.City.Name = addressEntry.ElementAt(0).Element("City").Element("Name").Value;
                    // A new list gathers the City tokens in the same way, in document order.
                    newStreetTokenList = new System.Collections.Generic.List<string>();
                    foreach (System.Xml.Linq.XElement newCityToken in addressEntry.ElementAt(0).Element("City").Descendants("Token"))
                    {
                        newStreetTokenList.Add(newCityToken.Value);
                    }
                    newAddress.City.Tokens = newStreetTokenList.ToArray();
                    geoCoderItem.Address = newAddress;
                }
                System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> resultsRootEntry =
                    from r in geoCoderItemElement.Descendants("Results")
                    select r;

                // Only the first Results element is used. Its Result descendants are matched by
                // exact name, so ResultAddress elements are never taken for results.
                if (resultsRootEntry.Count() > 0)
                {
                    foreach (System.Xml.Linq.XElement resultElement in resultsRootEntry.FirstOrDefault().Descendants("Result"))
                    {
                        BriveVik.GeoCoder.Common.Result.Result result = new BriveVik.GeoCoder.Common.Result.Result();
                        result.IsEmpty = Convert.ToBoolean(resultElement.Attribute("IsEmpty").Value);
                        result.IsModified = Convert.ToBoolean(resultElement.Attribute("IsModified").Value);
                        // Distance, Latitude and Longitude are parsed with the invariant format. A
                        // missing element makes Element or FirstOrDefault return null, and the
                        // .Value access then throws NullReferenceException.
                        result.CalculatedtDistance = Convert.ToDouble(resultElement.Element("CalculatedtDistance").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        // A missing GeoDate element makes this explicit conversion throw
                        // ArgumentNullException.
                        result.GeoDate = (DateTime)resultElement.Element("GeoDate");
                        // Enum.Parse is case-sensitive in this form and accepts the member names
                        // that Serialize writes; an unknown name throws ArgumentException.
                        result.State = (BriveVik.GeoCoder.Common.Result.ResultState)Enum.Parse(typeof(BriveVik.GeoCoder.Common.Result.ResultState), resultElement.Elements("State").FirstOrDefault().Value);
                        result.Latitude = System.Convert.ToDouble(resultElement.Elements("Latitude").FirstOrDefault().Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        result.Longitude = System.Convert.ToDouble(resultElement.Elements("Longitude").FirstOrDefault().Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        result.Quality = (BriveVik.GeoCoder.Common.Result.ResultQuality)Enum.Parse(typeof(BriveVik.GeoCoder.Common.Result.ResultQuality), resultElement.Elements("Quality").FirstOrDefault().Value);
                        result.Address.Key = resultElement.Element("ResultAddress").Element("Key").Value;
                        result.Address.ZIP = resultElement.Element("ResultAddress").Element("ZIP").Value;
                        result.Address.Province = resultElement.Element("ResultAddress").Element("Province").Value;
                        result.Address.CountryName = resultElement.Element("ResultAddress").Element("Country").Attribute("Name").Value;
                        result.Address.CountryISO = Convert.ToInt32(resultElement.Element("ResultAddress").Element("Country").Attribute("ISO").Value);
                        result.Address.Street.EqualInPercentage = Convert.ToSingle(resultElement.Element("ResultAddress").Element("Street").Attribute("EqualInPercentage").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        result.Address.Street.Name = resultElement.Element("ResultAddress").Element("Street").Element("Name").Value;
                        result.Address.Street.Normalized = resultElement.Element("ResultAddress").Element("Street").Element("Normalized").Value;
                        result.Address.Street.Original = resultElement.Element("ResultAddress").Element("Street").Element("Original").Value;
                        result.Address.Street.Housenumber = resultElement.Element("ResultAddress").Element("Street").Element("Housenumber").Element("Housenumber").Value;
                        result.Address.Street.HousenumberExtension = resultElement.Element("ResultAddress").Element("Street").Element("Housenumber").Element("Extension").Value;
                        System.Collections.Generic.List<string> streetTokenList = new System.Collections.Generic.List<string>();
                        foreach (System.Xml.Linq.XElement streetToken in resultElement.Element("ResultAddress").Element("Street").Descendants("Token"))
                        {
                            streetTokenList.Add(streetToken.Value);
                        }
                        result.Address.Street.Tokens = streetTokenList.ToArray();

                        result.Address.City.EqualInPercentage = Convert.ToSingle(resultElement.Element("ResultAddress").Element("City").Attribute("EqualInPercentage").Value, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                        result.Address.City.Normalized = resultElement.Element("ResultAddress").Element("City").Element("Normalized").Value;
                        result.Address.City.Name = resultElement.Element("ResultAddress").Element("City").Element("Name").Value;
                        streetTokenList = new System.Collections.Generic.List<string>();
                        foreach (System.Xml.Linq.XElement cityToken in resultElement.Element("ResultAddress").Element("City").Descendants("Token"))
                        {
                            streetTokenList.Add(cityToken.Value);
                        }
                        result.Address.City.Tokens = streetTokenList.ToArray();

                        System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> enrichmentsElements =
                          from r in resultElement.Descendants("Enrichments")
                          select r;
                        // The Count() check skips the loop only when the element is missing; an
                        // Enrichments element with no children adds nothing.
                        if (enrichmentsElements.Count() > 0)
                        {
                            foreach (System.Xml.Linq.XElement enrichmentValue in enrichmentsElements.Descendants("Enrichment"))
                            {
                                // Entries are added with Add, one per Enrichment element, in
                                // document order.
                                result.DataEnrichment.Add(enrichmentValue.Attribute("Name").Value, enrichmentValue.Attribute("Value").Value);
                            }
                        }
                        System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> ratingsElements =
                        from r in resultElement.Descendants("Ratings")
                        select r;
                        if (ratingsElements.Count() > 0)
                        {
                            // Each Rating's Value is parsed with Convert.ToInt32 in the current
                            // culture; text that is not an integer throws FormatException and
                            // stops the whole call.
                            foreach (System.Xml.Linq.XElement ratingValue in ratingsElements.Descendants("Rating"))
                            {
                                result.Ratings.Add(ratingValue.Attribute("Name").Value, Convert.ToInt32(ratingValue.Attribute("Value").Value));
                            }
                        }
                        // The result is added only after all of its parts have been read, so a
                        // result that fails part way is never attached.
                        geoCoderItem.Results.Add(result);
                    }
                }
                // Each rebuilt item goes through Add and OnValidate before the next element is
                // read.
                Add(geoCoderItem);
            }
        }
        #endregion
        #region XML Write & Read
        public void WriteToXml()
        { }
        public void LoadFromXml()
        { }
        #endregion

        #region IEnumerable<GeoCoderItem> Members

        /// <summary>
        /// The new modifier hides CollectionBase.GetEnumerator, so foreach over a variable of this
        /// type yields typed items. Changing the collection while iterating makes the underlying
        /// list enumerator throw InvalidOperationException.
        /// </summary>
        public new IEnumerator<GeoCoderItem> GetEnumerator()
        {
            foreach (GeoCoderItem item in List)
            {
                yield return item;
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// The cast selects the generic enumerator for ToList. The resulting snapshot reaches the
        /// AddRange(List) overload, and no item is cloned here. Callers must cast the returned
        /// object back to GeoCoderItemCollection.
        /// </summary>
        public object Clone()
        {
            GeoCoderItemCollection clonedCollection = new GeoCoderItemCollection();
            clonedCollection.AddRange(((System.Collections.Generic.IEnumerable<GeoCoderItem>)this).ToList<GeoCoderItem>());
            return clonedCollection;
        }

        #endregion
    }
}
