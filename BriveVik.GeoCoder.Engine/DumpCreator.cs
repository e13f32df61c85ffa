/*
 * Collects a diagnostic snapshot of the running geocoder into one XML tree and saves it as a
 * timestamped file. CreateDump reads everything through a single GeoCoderApplication.Current
 * reference. It writes environment facts first, then the import, geocoder, filter and export
 * configuration, then the process statistics. It ends with one element per work item holding its
 * input, an optional modified input and each of its results. The properties only supply the target
 * folder and the name prefix. The whole tree is built before the disk is touched, then a
 * same-named file is deleted and the document saved.
 */
using BriveVik.GeoCoder.Common.Result;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using BriveVik.Data;
using BriveVik.DataWriter;
using BriveVik.GeoCoder.Common;

namespace BriveVik.GeoCoder.Engine
{
    /// <summary>
    /// Builds one XML snapshot of the running application (system, configuration, statistics and
    /// every processed address) and writes it to disk. IsEnabled is kept here but CreateDump does
    /// not read it, so callers decide whether to call it.
    /// </summary>
    public class DumpCreator
    {
        /// <summary>
        /// Application.LocalUserAppDataPath is per user and is evaluated when the instance is
        /// created.
        /// </summary>
        private string filePath = Application.LocalUserAppDataPath;
        /// <summary>
        /// Only a prefix: CreateDump appends an underscore, the date, the hour, minute and second
        /// and the ".ltdmp" extension to it.
        /// </summary>
        private string fileName = "Dump_ZenleVex_3";
        /// <summary>
        /// Starts true for every new instance and changes only through the IsEnabled setter.
        /// </summary>
        private bool isEnabled = true;

        /// <summary>
        /// Nothing to set up here; all defaults come from the field initializers, which run before
        /// this body.
        /// </summary>
        public DumpCreator()
        {
        }

        /// <summary>
        /// Target folder for the dump. The setter stores any value unchecked; CreateDump joins it
        /// to FileName with a backslash, and string concatenation turns a null here into an empty
        /// string.
        /// </summary>
        public string FilePath
        {
            get { return this.filePath; }
            set { this.filePath = value; }
        }

        /// <summary>
        /// Name prefix for the dump. Like FilePath it is stored unchecked and only read when
        /// CreateDump builds the file name.
        /// </summary>
        public string FileName
        {
            get { return this.fileName; }
            set { this.fileName = value; }
        }

        /// <summary>
        /// Stored and returned unchanged; nothing in this class acts on it.
        /// </summary>
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set { this.isEnabled = value; }
        }

        /// <summary>
        /// Reads everything from GeoCoderApplication.Current at call time, so the dump reflects
        /// whatever state the process has at that moment. Sections whose source is missing are
        /// written with a "value" attribute instead of children, so the file keeps the same
        /// top-level layout either way.
        /// </summary>
        public void CreateDump()
        {
            // Every later section reads through this one reference. If Current were null, the
            // first member access at the import check would throw NullReferenceException before
            // any file is written.
            GeoCoderApplication geoCoderApp = GeoCoderApplication.Current;
            // Assigned only once the tree is complete, just before the old file is deleted and the
            // new one saved.
            string file;
            // Declares UTF-8 and standalone="yes"; Save uses this declaration's encoding when it
            // writes the file.
            XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"));

            // Root element; system, configuration and the process data are appended to it in that
            // order.
            XElement dtaData = new XElement("data");

            // Each value below is read from the environment, the garbage collector or the current
            // culture at the moment CreateDump runs.
            XElement dtaSystemData = new XElement("system");
            dtaSystemData.Add(new XElement("os", Environment.OSVersion));
            // Is64BitOperatingSystem describes the operating system, not the process, so a 32-bit
            // process on a 64-bit system is still reported as x64.
            dtaSystemData.Add(new XElement("platform", (Environment.Is64BitOperatingSystem == true ? "x64" : "x86")));
            // Environment.Version is the version of the common language runtime, not of this
            // application.
            dtaSystemData.Add(new XElement("version", Environment.Version));
            // The current directory can change while the process runs, so this records its value
            // at dump time only.
            dtaSystemData.Add(new XElement("currentDir", Environment.CurrentDirectory));
            // GC.GetTotalMemory(false) returns the managed heap size without forcing a collection,
            // so it is an estimate; the "free" attribute is a fixed text.
            dtaSystemData.Add(new XElement("memory", new XAttribute("total", GC.GetTotalMemory(false)), new XAttribute("free", "unkown")));
            // The name of the account the process runs under.
            dtaSystemData.Add(new XElement("username", Environment.UserName));
            // DisplayName is a human-readable culture name rather than a code such as "de-DE".
            dtaSystemData.Add(new XElement("culture", CultureInfo.CurrentCulture.DisplayName));

            // Appended first, so the system block is always the root's first child.
            dtaData.Add(dtaSystemData);

            // Collects four subsections in a fixed order: import, geoprovider, filterprovider and
            // export. Each one is written either with children or as a placeholder carrying a
            // "value" attribute.
            XElement dtaConfigurationData = new XElement("configuration");

            // 1. Import
            if (geoCoderApp.ImportDataProvider != null)
            {
                // Built only when an import provider is set; the else branch writes the same
                // element name with a placeholder.
                XElement dtaConfigImport = new XElement("import");
                // The import provider is identified by its Caption, while the export provider is
                // identified by its Title.
                dtaConfigImport.Add(new XElement("provider", geoCoderApp.ImportDataProvider.Caption));
                // Before the columns page has set DataSource the table element stays empty.
                dtaConfigImport.Add(new XElement("table", geoCoderApp.DataSource?.TableName));
                // The file element is added only for file-based providers, so readers must treat
                // it as optional.
                if (geoCoderApp.ImportDataProvider is IFileBasedDataProvider)
                    dtaConfigImport.Add(new XElement("file", (geoCoderApp.ImportDataProvider as IFileBasedDataProvider).Filename));

                // Records the input columns assigned to each address role. LINQ to XML skips null
                // content, so an unassigned role appears as an empty element rather than failing.
                XElement autoAssign = new XElement("autoassign");
                autoAssign.Add(new XElement("col_id", geoCoderApp.IDColumn));
                autoAssign.Add(new XElement("col_street", geoCoderApp.StreetColumn));
                autoAssign.Add(new XElement("col_housenumber", geoCoderApp.HouseNumberColumn));
                autoAssign.Add(new XElement("col_zip", geoCoderApp.PLZColumn));
                autoAssign.Add(new XElement("col_city", geoCoderApp.CityColumn));
                // The country ISO and default country are read from the application like the
                // column roles and written the same way.
                autoAssign.Add(new XElement("col_countryiso", geoCoderApp.CountryISO));
                autoAssign.Add(new XElement("col_countrydefault", geoCoderApp.CountryDefault));
                dtaConfigImport.Add(autoAssign);

                // Appended before the geocoder section so that import comes first inside
                // configuration.
                dtaConfigurationData.Add(dtaConfigImport);
            }
            else
            {
                // Placeholder used when no import provider is set; it keeps the element name so
                // readers can test for the "value" attribute.
                XElement dtaConfigImport = new XElement("import", new XAttribute("value", "no data available"));
                dtaConfigurationData.Add(dtaConfigImport);
            }

            // 2. GeoCoder
            if (geoCoderApp.GeoCoderManager.GeoProviders.Count > 0)
            {
                // One geocoder child is added per registered provider, in the enumeration order of
                // GeoProviders.
                XElement dtaConfigGeoProvider = new XElement("geoprovider");
                // The dictionary key itself is not written; the name element comes from the
                // provider's UniqueName instead.
                foreach (KeyValuePair<string, BriveVik.GeoCoder.Common.IGeoCoder> geo in geoCoderApp.GeoCoderManager.GeoProviders)
                {
                    // LINQ to XML writes a boolean as "true" or "false" in lower case, whatever
                    // the current culture.
                    XElement geoCoder = new XElement("geocoder", new XAttribute("isGeocoder", geo.Value.IsGeoCoder));
                    geoCoder.Add(new XElement("name", geo.Value.UniqueName));
                    geoCoder.Add(new XElement("caption", geo.Value.Name));
                    geoCoder.Add(new XElement("desc", geo.Value.Description));
                    dtaConfigGeoProvider.Add(geoCoder);
                }
                dtaConfigurationData.Add(dtaConfigGeoProvider);
            }
            else
            {
                // An empty provider collection is recorded explicitly, so an empty geoprovider
                // element never appears.
                XElement dtaConfigGeoProvider = new XElement("geoprovider", new XAttribute("value", "no geocoder available"));
                dtaConfigurationData.Add(dtaConfigGeoProvider);
            }

            // 2.1 filter provider
            if (geoCoderApp.FileLoader.Filter.Count() > 0)
            {
                // Gets one settings child per filter, in the order the filter sequence yields
                // them.
                XElement dtaConfigFilterProvider = new XElement("filterprovider");
                // Count() is evaluated again on every pass and ElementAt fetches by position. The
                // filter sequence must therefore yield the same items in the same order each time.
                // For a list both calls are direct; otherwise each call walks the sequence from
                // its start.
                for (int count = 0; count < geoCoderApp.FileLoader.Filter.Count(); count++)
                {
                    // ElementAt throws ArgumentOutOfRangeException if the sequence has shrunk
                    // below the index between calls.
                    var filter = geoCoderApp.FileLoader.Filter.ElementAt(count);
                    // GetConfiguration's return value becomes the settings element's content, so
                    // whatever that method returns is embedded as is.
                    dtaConfigFilterProvider.Add(new XElement("settings", filter.GetConfiguration()));
                }
                dtaConfigurationData.Add(dtaConfigFilterProvider);
            }
            else
            {
                // Written when the filter sequence is empty; the loop above never runs in that
                // case.
                XElement dtaConfigFilterProvider = new XElement("filterprovider", new XAttribute("value", "no filter available"));
                dtaConfigurationData.Add(dtaConfigFilterProvider);
            }

            // 3. Export
            if (geoCoderApp.ExportDataProvider != null)
            {
                // Mirrors the import block but reads the export provider and the export settings
                // from geoCoderApp.Export.
                XElement dtaConfigExport = new XElement("export");
                // The export provider is identified by its Title, which differs from the Caption
                // used for import.
                dtaConfigExport.Add(new XElement("provider", geoCoderApp.ExportDataProvider.Title));
                dtaConfigExport.Add(new XElement("table", geoCoderApp.ExportDataProvider.TableName));
                // As with import, the file element appears only for file-based writers.
                if (geoCoderApp.ExportDataProvider is IFileBasedDataWriter)
                    dtaConfigExport.Add(new XElement("file", (geoCoderApp.ExportDataProvider as IFileBasedDataWriter).Filename));


                // The first five roles come from column objects and are null-guarded. Province and
                // country are taken as plain column names and written directly.
                XElement exportOptions = new XElement("options");
                // A role the user did not assign is null and written as an empty element.
                exportOptions.Add(new XElement("col_id", geoCoderApp.Export.IDColumn?.ColumnName));
                exportOptions.Add(new XElement("col_street", geoCoderApp.Export.StreetColumn?.ColumnName));
                exportOptions.Add(new XElement("col_housenumber", geoCoderApp.Export.HousenumberColumn?.ColumnName));
                exportOptions.Add(new XElement("col_zip", geoCoderApp.Export.PLZColumn?.ColumnName));
                exportOptions.Add(new XElement("col_city", geoCoderApp.Export.CityColumn?.ColumnName));
                // A plain string property; a null value yields an empty element, like the guarded
                // columns above.
                exportOptions.Add(new XElement("col_province", geoCoderApp.Export.ProvinceColumnName));
                exportOptions.Add(new XElement("col_country", geoCoderApp.Export.CountryColumnName));
                // These three flags are booleans, written in lower case as "true" or "false".
                exportOptions.Add(new XElement("joinBingMapsToOutput", geoCoderApp.Export.JoinBingMapsLink));
                exportOptions.Add(new XElement("joinGoggleMapsToOutput", geoCoderApp.Export.JoinGoogleMapsLink));
                exportOptions.Add(new XElement("joinOpenStreetMapsToOutput", geoCoderApp.Export.JoinOSMLink));
                // Where the input data came from, as recorded in the export settings rather than
                // on the import provider.
                exportOptions.Add(new XElement("inputSourcePath", geoCoderApp.Export.InputSourcePath));
                exportOptions.Add(new XElement("inputSourceTable", geoCoderApp.Export.InputSourceTable));
                // Names of the output tables for finished, ambiguous, unfinished, dropped and
                // statistic rows. The XML element names are shortened, so "table_error" holds
                // TableNameUnfinished.
                exportOptions.Add(new XElement("table_finished", geoCoderApp.Export.TableNameFinished));
                exportOptions.Add(new XElement("table_ambigous", geoCoderApp.Export.TableNameAmbiguous));
                exportOptions.Add(new XElement("table_error", geoCoderApp.Export.TableNameUnfinished));
                exportOptions.Add(new XElement("table_dropped", geoCoderApp.Export.TableNameDropped));
                exportOptions.Add(new XElement("table_statistic", geoCoderApp.Export.TableNameStatistic));
                // WriterOptions supplies the write action and the names of the appended result
                // columns.
                exportOptions.Add(new XElement("action", geoCoderApp.Export.WriterOptions.Action));
                exportOptions.Add(new XElement("append_combined", geoCoderApp.Export.WriterOptions.UseCombinedExport));
                exportOptions.Add(new XElement("append_lat", geoCoderApp.Export.WriterOptions.ColumnLatitude));
                exportOptions.Add(new XElement("append_lon", geoCoderApp.Export.WriterOptions.ColumnLongitude));
                exportOptions.Add(new XElement("append_fullrating", geoCoderApp.Export.WriterOptions.ColumnFullRating));
                exportOptions.Add(new XElement("append_date", geoCoderApp.Export.WriterOptions.ColumnGeoDate));
                exportOptions.Add(new XElement("append_table", geoCoderApp.Export.WriterOptions.TableName));

                // The options are attached after the provider, table and optional file elements,
                // so they are always the last child of export.
                dtaConfigExport.Add(exportOptions);
                // Export is the final configuration subsection, added after the filter providers.
                dtaConfigurationData.Add(dtaConfigExport);
            }
            else
            {
                // Placeholder used when no export provider is set, with the same text as the
                // import placeholder.
                XElement dtaConfigExport = new XElement("export", new XAttribute("value", "no data available"));
                dtaConfigurationData.Add(dtaConfigExport);
            }

            // Configuration is attached only after all four subsections are complete, so it
            // follows system in the root.
            dtaData.Add(dtaConfigurationData);

            // Without a process there are no statistics or work items, so only a placeholder
            // element is written.
            if (geoCoderApp.GeoCoderProcess != null)
            {
                // This inner "data" element sits inside the outer "data" root, so consumers must
                // distinguish the two by depth.
                XElement dtaTableData = new XElement("data");
                // Copies the process counters as they stand now; a dump taken mid-run shows
                // partial counts.
                XElement dtaStatisticData = new XElement("statistic");
                dtaStatisticData.Add(new XElement("sum", geoCoderApp.GeoCoderProcess.Statistic.AddressCount));
                dtaStatisticData.Add(new XElement("processed", geoCoderApp.GeoCoderProcess.Statistic.AddressProcessed));
                dtaStatisticData.Add(new XElement("good", geoCoderApp.GeoCoderProcess.Statistic.GoodResults));
                dtaStatisticData.Add(new XElement("ambigous", geoCoderApp.GeoCoderProcess.Statistic.AmbiguousResults));
                dtaStatisticData.Add(new XElement("error", geoCoderApp.GeoCoderProcess.Statistic.ErrorResults));
                dtaStatisticData.Add(new XElement("dropped", geoCoderApp.GeoCoderProcess.Statistic.DroppedResults));
                // The conflict count comes from the ConflictResolutiuonResults property of the
                // same Statistic object.
                dtaStatisticData.Add(new XElement("conflict", geoCoderApp.GeoCoderProcess.Statistic.ConflictResolutiuonResults));
                dtaTableData.Add(dtaStatisticData);

                // One adress child is added per work item, in the order ProcessList.WorkItems
                // yields them.
                XElement dtaTableAdresses = new XElement("adresses");
                // Each work item produces one address element holding its input, an optional
                // modified input and all results.
                foreach (var workItem in geoCoderApp.GeoCoderProcess.ProcessList.WorkItems)
                {
                    // Holds input, then inputModified when present, then results, in that order.
                    XElement dtaTableAdress = new XElement("adress");

                    #region input (normal + update)

                    // The same address layout is repeated four times: for the input, the modified
                    // input, each result address and each modified result address. A field added
                    // to one of them should be added to the other three so the blocks stay
                    // comparable.
                    XElement dtaTableInput = new XElement("input");
                    dtaTableInput.Add(new XElement("Key", workItem.Address.Key));
                    XElement dtaTableInputStreet = new XElement("Street",
                        new XAttribute("EqualInPercentage", workItem.Address.Street.EqualInPercentage));
                    dtaTableInputStreet.Add(new XElement("Name", workItem.Address.Street.Name));
                    dtaTableInputStreet.Add(new XElement("Original", workItem.Address.Street.Original));
                    dtaTableInputStreet.Add(new XElement("Normalized", workItem.Address.Street.Normalized));
                    // The TokenCount attribute comes from the property, not from counting the
                    // Token elements written below it.
                    XElement dtaTableInputStreetToken = new XElement("Tokens",
                        new XAttribute("TokenCount", workItem.Address.Street.TokenCount));
                    foreach(var tok in workItem.Address.Street.Tokens)
                        dtaTableInputStreetToken.Add(new XElement("Token", tok));
                    dtaTableInputStreet.Add(dtaTableInputStreetToken);
                    // The outer Housenumber element carries the two presence flags as attributes
                    // and contains a child of the same name holding the number itself.
                    XElement dtaTableInputStreetHousenumber = new XElement("Housenumber",
                        new XAttribute("HasHousenumber", workItem.Address.Street.HasHousenumber),
                        new XAttribute("HasExtension", workItem.Address.Street.HasExtension));
                    dtaTableInputStreetHousenumber.Add(new XElement("Housenumber", workItem.Address.Street.Housenumber));
                    dtaTableInputStreetHousenumber.Add(new XElement("Extension", workItem.Address.Street.HousenumberExtension));
                    dtaTableInputStreet.Add(dtaTableInputStreetHousenumber);
                    dtaTableInput.Add(dtaTableInputStreet);
                    // ZIP is a single element, whereas Street and City have nested structure.
                    dtaTableInput.Add(new XElement("ZIP", workItem.Address.ZIP));
                    // City has Name and Normalized but no Original element, unlike Street.
                    XElement dtaTableInputCity = new XElement("City",
                        new XAttribute("EqualInPercentage", workItem.Address.City.EqualInPercentage));
                    dtaTableInputCity.Add(new XElement("Name", workItem.Address.City.Name));
                    dtaTableInputCity.Add(new XElement("Normalized", workItem.Address.City.Normalized));

                    XElement dtaTableInputCityToken = new XElement("Tokens",
                        new XAttribute("TokenCount", workItem.Address.City.TokenCount));
                    foreach (var tok in workItem.Address.City.Tokens)
                        dtaTableInputCityToken.Add(new XElement("Token", tok));

                    dtaTableInputCity.Add(dtaTableInputCityToken);
                    dtaTableInput.Add(dtaTableInputCity);
                    dtaTableInput.Add(new XElement("Province", workItem.Address.Province));
                    // XAttribute rejects a null value with ArgumentNullException, so a null
                    // country name or ISO code aborts the whole dump before anything is saved.
                    dtaTableInput.Add(new XElement("Country", new XAttribute("Name", workItem.Address.CountryName), new XAttribute("ISO", workItem.Address.CountryISO)));

                    // changed values
                    XElement dtaTableInputModified = new XElement("inputModified");
                    // ModifiedAddress is only read when IsModified is true, so it may be null
                    // otherwise.
                    if (workItem.IsModified == true)
                    {
                        // Same layout as the plain input block, but every value is read from
                        // ModifiedAddress.
                        dtaTableInputModified.Add(new XElement("Key", workItem.ModifiedAddress.Key));

                        XElement dtaTableInputModifiedStreet = new XElement("Street",
                            new XAttribute("EqualInPercentage", workItem.ModifiedAddress.Street.EqualInPercentage));

                        dtaTableInputModifiedStreet.Add(new XElement("Name", workItem.ModifiedAddress.Street.Name));
                        dtaTableInputModifiedStreet.Add(new XElement("Original", workItem.ModifiedAddress.Street.Original));
                        dtaTableInputModifiedStreet.Add(new XElement("Normalized", workItem.ModifiedAddress.Street.Normalized));

                        XElement dtaTableInputModifiedStreetToken = new XElement("Tokens",
                            new XAttribute("TokenCount", workItem.ModifiedAddress.Street.TokenCount));
                        foreach (var tok in workItem.ModifiedAddress.Street.Tokens)
                            dtaTableInputModifiedStreetToken.Add(new XElement("Token", tok));

                        dtaTableInputModifiedStreet.Add(dtaTableInputModifiedStreetToken);

                        XElement dtaTableInputModifiedStreetHousenumber = new XElement("Housenumber",
                            new XAttribute("HasHousenumber", workItem.ModifiedAddress.Street.HasHousenumber),
                            new XAttribute("HasExtension", workItem.ModifiedAddress.Street.HasExtension));

                        dtaTableInputModifiedStreetHousenumber.Add(new XElement("Housenumber", workItem.ModifiedAddress.Street.Housenumber));
                        dtaTableInputModifiedStreetHousenumber.Add(new XElement("Extension", workItem.ModifiedAddress.Street.HousenumberExtension));

                        dtaTableInputModifiedStreet.Add(dtaTableInputModifiedStreetHousenumber);
                        
                        dtaTableInputModified.Add(dtaTableInputModifiedStreet);
                        dtaTableInputModified.Add(new XElement("ZIP", workItem.ModifiedAddress.ZIP));

                        XElement dtaTableInputModifiedCity = new XElement("City",
                            new XAttribute("EqualInPercentage", workItem.ModifiedAddress.City.EqualInPercentage));

                        dtaTableInputModifiedCity.Add(new XElement("Name", workItem.ModifiedAddress.City.Name));
                        dtaTableInputModifiedCity.Add(new XElement("Normalized", workItem.ModifiedAddress.City.Normalized));

                        XElement dtaTableInputModifiedCityToken = new XElement("Tokens",
                            new XAttribute("TokenCount", workItem.ModifiedAddress.City.TokenCount));
                        foreach (var tok in workItem.ModifiedAddress.City.Tokens)
                            dtaTableInputModifiedCityToken.Add(new XElement("Token", tok));

                        dtaTableInputModifiedCity.Add(dtaTableInputModifiedCityToken);
                        dtaTableInputModified.Add(dtaTableInputModifiedCity);

                        dtaTableInputModified.Add(new XElement("Province", workItem.ModifiedAddress.Province));
                        // The same null rule for attributes applies here, so a modified address
                        // also needs both country values set.
                        dtaTableInputModified.Add(new XElement("Country", new XAttribute("Name", workItem.ModifiedAddress.CountryName), new XAttribute("ISO", workItem.ModifiedAddress.CountryISO)));
                    }

                    dtaTableAdress.Add(dtaTableInput);
                    // The modified block is attached only for modified items, so readers must
                    // treat inputModified as optional.
                    if (workItem.IsModified == true)
                        dtaTableAdress.Add(dtaTableInputModified);

                    #endregion

                    #region results

                    // normal
                    XElement dtaTableResults = new XElement("results");
                    // An item with no results still gets an empty results element.
                    foreach (Result result in workItem.Results)
                    {
                        // Three flags per result; IsModified decides below whether a
                        // ResultModifiedAddress element follows ResultAddress.
                        var dtaTableResult = new XElement("Result", new XAttribute("IsModified", result.IsModified),
                            new XAttribute("IsEmpty", result.IsEmpty),
                            new XAttribute("HasRated", result.HasRated));

                        #region input
                        // The address the result refers to, written in the same layout as the work
                        // item's input.
                        XElement dtaTableResultAddress = new XElement("ResultAddress");
                        dtaTableResultAddress.Add(new XElement("Key", result.Address.Key));
                        XElement dtaTableResultStreet = new XElement("Street",
                            new XAttribute("EqualInPercentage", result.Address.Street.EqualInPercentage));
                        dtaTableResultStreet.Add(new XElement("Name", result.Address.Street.Name));
                        dtaTableResultStreet.Add(new XElement("Original", result.Address.Street.Original));
                        dtaTableResultStreet.Add(new XElement("Normalized", result.Address.Street.Normalized));
                        XElement dtaTableResultStreetToken = new XElement("Tokens",
                            new XAttribute("TokenCount", result.Address.Street.TokenCount));
                        foreach (var tok in result.Address.Street.Tokens)
                            dtaTableResultStreetToken.Add(new XElement("Token", tok));
                        dtaTableResultStreet.Add(dtaTableResultStreetToken);
                        XElement dtaTableResultStreetHousenumber = new XElement("Housenumber",
                            new XAttribute("HasHousenumber", result.Address.Street.HasHousenumber),
                            new XAttribute("HasExtension", result.Address.Street.HasExtension));
                        dtaTableResultStreetHousenumber.Add(new XElement("Housenumber", result.Address.Street.Housenumber));
                        dtaTableResultStreetHousenumber.Add(new XElement("Extension", result.Address.Street.HousenumberExtension));
                        dtaTableResultStreet.Add(dtaTableResultStreetHousenumber);

                        dtaTableResultAddress.Add(dtaTableResultStreet);
                        dtaTableResultAddress.Add(new XElement("ZIP", result.Address.ZIP));

                        XElement dtaTableResultCity = new XElement("City",
                            new XAttribute("EqualInPercentage", result.Address.City.EqualInPercentage));
                        dtaTableResultCity.Add(new XElement("Name", result.Address.City.Name));
                        dtaTableResultCity.Add(new XElement("Normalized", result.Address.City.Normalized));
                        XElement dtaTableResultCityToken = new XElement("Tokens",
                            new XAttribute("TokenCount", result.Address.City.TokenCount));
                        foreach (var tok in result.Address.City.Tokens)
                            dtaTableResultCityToken.Add(new XElement("Token", tok));
                        dtaTableResultCity.Add(dtaTableResultCityToken);

                        dtaTableResultAddress.Add(dtaTableResultCity);

                        dtaTableResultAddress.Add(new XElement("Province", result.Address.Province));
                        // As in the input, a null country name or ISO code on a result address
                        // makes XAttribute throw.
                        dtaTableResultAddress.Add(new XElement("Country", new XAttribute("Name", result.Address.CountryName), new XAttribute("ISO", result.Address.CountryISO)));

                        dtaTableResult.Add(dtaTableResultAddress);
                        #endregion

                        #region result

                        // Created for every result but attached only inside the IsModified branch,
                        // so an unmodified result has no ResultModifiedAddress element.
                        XElement dtaTableResultModified = new XElement("ResultModifiedAddress");
                        // changed values
                        if (result.IsModified == true)
                        {
                            // Read only inside this branch, so ModifiedAddress is accessed only
                            // for results that report IsModified as true.
                            dtaTableResultModified.Add(new XElement("Key", result.ModifiedAddress.Key));

                            XElement dtaTableResultModifiedStreet = new XElement("Street",
                                new XAttribute("EqualInPercentage", result.ModifiedAddress.Street.EqualInPercentage));

                            dtaTableResultModifiedStreet.Add(new XElement("Name", result.ModifiedAddress.Street.Name));
                            dtaTableResultModifiedStreet.Add(new XElement("Original", result.ModifiedAddress.Street.Original));
                            dtaTableResultModifiedStreet.Add(new XElement("Normalized", result.ModifiedAddress.Street.Normalized));

                            XElement dtaTableResultModifiedStreetToken = new XElement("Tokens",
                                new XAttribute("TokenCount", result.ModifiedAddress.Street.TokenCount));

                            foreach (var tok in result.ModifiedAddress.Street.Tokens)
                                dtaTableResultModifiedStreetToken.Add(new XElement("Token", tok));
                            dtaTableResultModifiedStreet.Add(dtaTableResultModifiedStreetToken);

                            XElement dtaTableResultModifiedStreetHousenumber = new XElement("Housenumber",
                            new XAttribute("HasHousenumber", result.ModifiedAddress.Street.HasHousenumber),
                            new XAttribute("HasExtension", result.ModifiedAddress.Street.HasExtension));

                            dtaTableResultModifiedStreetHousenumber.Add(new XElement("Housenumber", result.ModifiedAddress.Street.Housenumber));
                            dtaTableResultModifiedStreetHousenumber.Add(new XElement("Extension", result.ModifiedAddress.Street.HousenumberExtension));
                            dtaTableResultModifiedStreet.Add(dtaTableResultModifiedStreetHousenumber);

                            dtaTableResultModified.Add(dtaTableResultModifiedStreet);

                            dtaTableResultModified.Add(new XElement("ZIP", result.ModifiedAddress.ZIP));

                            XElement dtaTableResultModifiedCity = new XElement("City",
                                new XAttribute("EqualInPercentage", result.ModifiedAddress.City.EqualInPercentage));
                            dtaTableResultModifiedCity.Add(new XElement("Name", result.ModifiedAddress.City.Name));
                            dtaTableResultModifiedCity.Add(new XElement("Normalized", result.ModifiedAddress.City.Normalized));

                            XElement dtaTableResultModifiedCityToken = new XElement("Tokens",
                                new XAttribute("TokenCount", result.ModifiedAddress.City.TokenCount));
                            foreach (var tok in result.ModifiedAddress.City.Tokens)
                                dtaTableResultModifiedCityToken.Add(new XElement("Token", tok));

                            dtaTableResultModifiedCity.Add(dtaTableResultModifiedCityToken);
                            dtaTableResultModified.Add(dtaTableResultModifiedCity);
                            dtaTableResultModified.Add(new XElement("Province", result.ModifiedAddress.Province));
                            dtaTableResultModified.Add(new XElement("Country", new XAttribute("Name", result.ModifiedAddress.CountryName), new XAttribute("ISO", result.ModifiedAddress.CountryISO)));

                            // add result
                            dtaTableResult.Add(dtaTableResultModified);
                        }
                        #endregion

                        #region rating & additional
                        // FullRating is written as an attribute using the default string form of
                        // FullRatingPercent.
                        XElement dtaTableResultRatings = new XElement("Ratings",
                            new XAttribute("FullRating", result.FullRatingPercent));
                        // Each rating pair becomes one Rating element. A null key or value would
                        // make XAttribute throw, just like the country attributes.
                        foreach (var rat in result.Ratings)
                        {
                            // The key becomes the Name attribute and the value becomes the Value
                            // attribute.
                            dtaTableResultRatings.Add(new XElement("Rating",
                                new XAttribute("Name", rat.Key), new XAttribute("Value", rat.Value)));
                        }
                        // Ratings comes after ResultAddress and the optional ResultModifiedAddress
                        // in each Result.
                        dtaTableResult.Add(dtaTableResultRatings);

                        // Enrichments are filled from the same Ratings collection as the element
                        // above, so both lists carry identical name and value pairs.
                        XElement dtaTableResultEnrichments = new XElement("Enrichments");
                        // A second pass over the same Ratings collection; it enumerates afresh, so
                        // it sees the same pairs only if the collection is unchanged in between.
                        foreach (var rat in result.Ratings)
                        {
                            // Same attribute names as Rating, so only the element name tells the
                            // two lists apart.
                            dtaTableResultEnrichments.Add(new XElement("Enrichment",
                                new XAttribute("Name", rat.Key), new XAttribute("Value", rat.Value)));
                        }
                        // Appended after Ratings, ahead of the scalar result values that follow.
                        dtaTableResult.Add(dtaTableResultEnrichments);

                        // These values use their default string conversion, so number and date
                        // formats follow the current culture where the type's ToString does.
                        dtaTableResult.Add(new XElement("CalculatedtDistance", result.CalculatedtDistance));
                        // Latitude and Longitude are written as separate elements with no
                        // attribute naming a coordinate system.
                        dtaTableResult.Add(new XElement("Latitude", result.Latitude));
                        dtaTableResult.Add(new XElement("Longitude", result.Longitude));
                        dtaTableResult.Add(new XElement("Quality", result.Quality));
                        // State is written through its default string conversion; for an enum that
                        // is the member name.
                        dtaTableResult.Add(new XElement("State", result.State));
                        dtaTableResult.Add(new XElement("GeoDate", result.GeoDate));

                        #endregion

                        // Every result of the item is added, so an item with three results gets
                        // three Result children.
                        dtaTableResults.Add(dtaTableResult);
                    }

                    // Results come after input and the optional inputModified, which keeps the
                    // children in a fixed order.
                    dtaTableAdress.Add(dtaTableResults);

                    #endregion

                    // Added once the item's whole subtree is built.
                    dtaTableAdresses.Add(dtaTableAdress);
                }
                // Statistic is added before adresses, so the counters come first in the inner data
                // element.
                dtaTableData.Add(dtaTableAdresses);

                // The inner data element is appended after configuration, making it the root's
                // third child.
                dtaData.Add(dtaTableData);
            }
            else
            {
                // Shares the name "data" with the filled branch; readers can tell the cases apart
                // by the "value" attribute.
                XElement dtaTableData = new XElement("data", new XAttribute("value", "no data available"));
                dtaData.Add(dtaTableData);
            }

            // The root is added only after all sections are built, so the document order is
            // system, configuration, then data.
            doc.Add(dtaData);

            // The date is written in one fixed form whatever the regional settings, so no culture
            // puts a path separator into the name; the clock is read once for all parts.
            DateTime now = DateTime.Now;
            // Hour, minute and second are not zero-padded: at 14:05:09 the name ends in
            // "_14_5_9.ltdmp", and at 9:05:09 it ends in "_9_5_9.ltdmp". Names therefore do not
            // sort by time when compared as text, and neither does the dd.MM.yyyy date part.
            file = FilePath + "\\" + FileName +
                    "_" + now.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) +
                    "_" + now.Hour +
                    "_" + now.Minute +
                    "_" + now.Second +
                    ".ltdmp";

            // An existing file with the same name is removed first, so two dumps created within
            // the same second leave only the later one.
            if (File.Exists(file) == true)
                File.Delete(file);

            // Save writes the whole tree at once, so nothing is written if any earlier step
            // throws; a missing FilePath directory makes this call throw.
            doc.Save(file);
        }
    }
}
