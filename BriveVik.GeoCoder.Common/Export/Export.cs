/*
 * Turns the geocoder's per-address results and its run statistics into DataTables and passes them
 * to a data writer. ExportData maps the collection kind to a table name and builds the table with
 * TransformCollection, which gets its schema from CreateDataTable. TransformCollection writes one
 * row per result, or one row per address without usable results, and adds enrichment, rating, date
 * and map-link columns as they first appear; SortDataTable then orders the rows. ExportStatistic
 * does the same for a two-column summary built by TransformStatistic. The column properties and
 * WriterOptions.Action are read both when the schema is made and when rows are filled, so they
 * must be set before either export call.
 */
using BriveVik.Common.Logging;
using BriveVik.DataWriter;
using BriveVik.GeoCoder.Common.Exceptions;
using BriveVik.GeoCoder.Common.Result;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;

namespace BriveVik.GeoCoder.Common.Export
{
    /// <summary>
    /// An instance carries the source-column mapping, the target table names and the link flags.
    /// Consecutive calls for different collection kinds therefore share the same key and source
    /// columns.
    /// </summary>
    public class Export
    {
        /// <summary>
        /// When set, TransformCollection adds a string column for each enabled service (BingMaps,
        /// GoogleMaps, OpenStreetMaps) and fills it with a link to each result's display
        /// coordinates. This happens only in export mode (WriterOptions.Action None), never for
        /// updates.
        /// </summary>
        private bool joinGoogleMapsLink;
        private bool joinBingMapsLink;
        private bool joinOSMLink;

        /// <summary>
        /// Source columns of the input table. A null column is left out of the original values, and
        /// the derived Geo_ and Rating_ names then use a fixed fallback such as "Straße", "Plz" or
        /// "Ort". When set, its ColumnName, DataType and Caption are copied into the export schema.
        /// </summary>
        public DataColumn StreetColumn { get; set; }
        public DataColumn PLZColumn { get; set; }
        public DataColumn CityColumn { get; set; }
        /// <summary>
        /// Country and province are given by name plus a separate type instead of a DataColumn, and
        /// a null type makes CreateDataTable use string. For the country the type also picks the
        /// value: int or double columns receive CountryISO, string columns receive CountryName, and
        /// a column of any other type is left empty.
        /// </summary>
        public string CountryColumnName { get; set; }
        public Type CountryColumnNameType { get; set; }
        /// <summary>
        /// When set, the key column comes first in every result table and receives
        /// item.Address.Key. SortDataTable orders the rows by it, and in Update or Replace mode it
        /// becomes the primary key. When null, rows keep the order in which they were added.
        /// </summary>
        public DataColumn IDColumn { get; set; }
        public string ProvinceColumnName { get; set; }
        public Type ProvinceColumnNameType { get; set; }
        public DataColumn HousenumberColumn { get; set; }
        /// <summary>
        /// Its Action selects the layout. None builds an export table with original and geocoded
        /// values. Update or Replace builds a table of the key plus the coordinate and rating
        /// columns selected in these options. The constructor makes it non-null.
        /// </summary>
        public DataWriterOption WriterOptions { get; set; }
        public ExportOptions Option { get; set; }

        public bool JoinGoogleMapsLink
        {
            get
            {
                return joinGoogleMapsLink;
            }
            set
            {
                joinGoogleMapsLink = value;
            }
        }

        public bool JoinBingMapsLink
        {
            get
            {
                return joinBingMapsLink;
            }
            set
            {
                joinBingMapsLink = value;
            }
        }

        public bool JoinOSMLink
        {
            get
            {
                return joinOSMLink;
            }
            set
            {
                joinOSMLink = value;
            }
        }

        /// <summary>
        /// Each table-name setter ignores null or empty values, so a name keeps its default until a
        /// non-empty name is given and is never empty. ExportData chooses among these names by
        /// collection kind.
        /// </summary>
        private string m_TableNameFinished = "Finished";
        public string TableNameFinished
        {
            get { return m_TableNameFinished; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    m_TableNameFinished = value;
                }
            }
        }
        private string m_TableNameAmbiguous = "Ambiguous";
        public string TableNameAmbiguous
        {
            get { return m_TableNameAmbiguous; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    m_TableNameAmbiguous = value;
                }
            }
        }
        private string m_TableNameUnfinished = "Unfinished";
        public string TableNameUnfinished
        {
            get { return m_TableNameUnfinished; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    m_TableNameUnfinished = value;
                }
            }
        }
        private string m_TableNameDropped = "Dropped";
        public string TableNameDropped
        {
            get { return m_TableNameDropped; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    m_TableNameDropped = value;
                }
            }
        }
        private string m_TableNameNotProcessed = "NotProcessed";
        public string TableNameNotProcessed
        {
            get { return m_TableNameNotProcessed; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    m_TableNameNotProcessed = value;
                }
            }
        }
        private string m_TableNameStatistic = "Statistic";
        public string TableNameStatistic
        {
            get { return m_TableNameStatistic; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    m_TableNameStatistic = value;
                }
            }
        }

        /// <summary>
        /// Shown in the statistic's "Datentabelle:" row with every "$" removed; the default text is
        /// used when the caller never sets it.
        /// </summary>
        private string inputSourceTable = "Unkown Table";
        /// <summary>
        /// Quell-Tabelle
        /// </summary>
        public string InputSourceTable
        {
            get { return inputSourceTable; }
            set { inputSourceTable = value; }
        }

        /// <summary>
        /// When left empty, the statistic omits the "Dateipfad:" row.
        /// </summary>
        private string inputSourcePath = "";
        /// <summary>
        /// Quell-Pfad
        /// </summary>
        public string InputSourcePath
        {
            get { return inputSourcePath; }
            set { inputSourcePath = value; }
        }

        /// <summary>
        /// Created empty by the constructor, so it is not null after construction unless a caller
        /// assigns null.
        /// </summary>
        public Dictionary<string, string> ClearRatingNames { get; set; }

        /// <summary>
        /// Sets defaults that the other methods read without null checks. TransformCollection and
        /// CreateDataTable dereference WriterOptions directly, so assigning null to it later would
        /// make those calls throw.
        /// </summary>
        public Export()
        {
            Option = ExportOptions.None;
            WriterOptions = new DataWriterOption();
            ClearRatingNames = new Dictionary<string, string>();
        }

        /// <summary>
        /// Converts a process statistic to a DataTable
        /// </summary>
        /// <param name="statistic">Statistic data for table</param>
        /// <param name="duration">Duration of processing</param>
        /// <param name="tableName">Name of the target table</param>
        /// <param name="usedGeoCoder">Used geocoder</param>
        /// <param name="filterSettings">Rating filter settings</param>
        /// <param name="usedCredits">Used credits</param>
        /// <returns>Full initialized DataTable</returns>
        public DataTable TransformStatistic(GeoCoderProcessStatistic statistic, string duration, string tableName, string usedGeoCoder, Dictionary<string, string> filterSettings, int usedCredits)
        {
            // Builds a two-column table, "Text" for the label and "Wert" for the value, with one
            // label/value pair per row. Rows with empty strings in both cells separate the counts,
            // the run settings and the source description. The count rows below appear only when
            // their count is above zero, so a run without ambiguous addresses has no "Adressen
            // mehrdeutig:" row at all.
            DataTable dataTable = new DataTable(tableName);
            DataColumn dataColumn = new DataColumn("Text");
            dataTable.Columns.Add(dataColumn);
            dataColumn = new DataColumn("Wert");
            dataTable.Columns.Add(dataColumn);

            DataRow dataRow = dataTable.NewRow();
            dataRow[0] = "Gesamtanzahl:";
            // The total is written even when it is zero, unlike the conditional counts that
            // follow.
            dataRow[1] = statistic.AddressCount;
            dataTable.Rows.Add(dataRow);

            dataRow = dataTable.NewRow();
            dataRow[0] = "";
            dataRow[1] = "";
            dataTable.Rows.Add(dataRow);

            //Address had at least one result
            if (statistic.GoodResults > 0)
            {
                dataRow = dataTable.NewRow();
                dataRow[0] = "Adressen geocodiert:";
                dataRow[1] = statistic.GoodResults;
                dataTable.Rows.Add(dataRow);
            }

            //Addresses has too much results
            if (statistic.AmbiguousResults > 0)
            {
                dataRow = dataTable.NewRow();
                dataRow[0] = "Adressen mehrdeutig:";
                dataRow[1] = statistic.AmbiguousResults;
                dataTable.Rows.Add(dataRow);
            }

            //address has no useful results
            if (statistic.ErrorResults > 0)
            {
                dataRow = dataTable.NewRow();
                dataRow[0] = "Adressen nicht geocodiert:";
                dataRow[1] = statistic.ErrorResults;
                dataTable.Rows.Add(dataRow);
            }

            //address has no useful results because the results dropped in evaluation
            if (statistic.DroppedResults > 0)
            {
                dataRow = dataTable.NewRow();
                dataRow[0] = "   davon durch Kriterien verworfen:";
                dataRow[1] = statistic.DroppedResults;
                dataTable.Rows.Add(dataRow);
            }

            //address has no useful results because the geocoder found no results
            if (statistic.ErrorResults > 0)
            {
                dataRow = dataTable.NewRow();
                dataRow[0] = "   davon nicht gefunden:";
                // Addresses not found are derived rather than counted: errors minus those dropped
                // by the criteria. With 10 error results of which 3 were dropped, this row shows 7
                // and the row above shows 3. It is written whenever ErrorResults is above zero, so
                // it can show 0 when every error was a drop.
                dataRow[1] = statistic.ErrorResults - statistic.DroppedResults;
                dataTable.Rows.Add(dataRow);
            }

            //addresses dont saved in a databasewriter or erased on save process by user action
            if (statistic.NotProcessed > 0)
            {
                dataRow = dataTable.NewRow();
                dataRow[0] = "Nicht bearbeitete Adressen:";
                dataRow[1] = statistic.NotProcessed;
                dataTable.Rows.Add(dataRow);
            }

            //addresses with had to many results. The used select their results manual
            if (statistic.ConflictResolutiuonResults > 0)
            {
                dataRow = dataTable.NewRow();
                dataRow[0] = "Manuelle Konfliktauflösung:";
                dataRow[1] = statistic.ConflictResolutiuonResults;
                dataTable.Rows.Add(dataRow);
            }

            dataRow = dataTable.NewRow();
            dataRow[0] = "";
            dataRow[1] = "";
            dataTable.Rows.Add(dataRow);

            //informations about the process configuration
            //Used geocoder
            dataRow = dataTable.NewRow();
            dataRow[0] = "Verwendete Geocoder:";
            dataRow[1] = usedGeoCoder;
            dataTable.Rows.Add(dataRow);


            // The credits row is left out only for zero; any other value, negative included, is
            // written.
            if (usedCredits != 0)
            {
                //Used credits
                dataRow = dataTable.NewRow();
                dataRow[0] = "Verwendete Credits:";
                dataRow[1] = usedCredits;
                dataTable.Rows.Add(dataRow);
            }

            //Duration of processing
            dataRow = dataTable.NewRow();
            dataRow[0] = "Laufzeit:";
            dataRow[1] = duration;
            dataTable.Rows.Add(dataRow);

            dataRow = dataTable.NewRow();
            dataRow[0] = "";
            dataRow[1] = "";
            dataTable.Rows.Add(dataRow);

            //input source table
            if (!string.IsNullOrEmpty(InputSourcePath))
            {
                // The check reads the property and the row writes the field behind it; both hold
                // the same value.
                dataRow = dataTable.NewRow();
                dataRow[0] = "Dateipfad:";
                dataRow[1] = inputSourcePath;
                dataTable.Rows.Add(dataRow);
            }
            dataRow = dataTable.NewRow();
            dataRow[0] = "Datentabelle:";
            // Every "$" is removed from the source table name, so "Tabelle1$" is shown as
            // "Tabelle1".
            dataRow[1] = inputSourceTable.Replace("$", "");
            dataTable.Rows.Add(dataRow);

            //Get rating filtering settings
            if (filterSettings != null && filterSettings.Count > 0)
            {
                // The filter section, a blank row and then the "Bewertungskriterien" heading, is
                // written only when there is at least one setting. Each pair then becomes one row,
                // in the dictionary's enumeration order.
                dataRow = dataTable.NewRow();
                dataRow[0] = "";
                dataRow[1] = "";
                dataTable.Rows.Add(dataRow);
                dataRow = dataTable.NewRow();
                dataRow[0] = "Bewertungskriterien";
                dataRow[1] = "";
                dataTable.Rows.Add(dataRow);
                foreach (KeyValuePair<string, string> pair in filterSettings)
                {
                    dataRow = dataTable.NewRow();
                    dataRow[0] = pair.Key;
                    dataRow[1] = pair.Value;
                    dataTable.Rows.Add(dataRow);
                }
            }

            return dataTable;
        }

        /// <summary>
        /// Converts a GeoCoderItemCollection to a DataTable
        /// </summary>
        /// <param name="collection">Data for table</param>
        /// <param name="tableName">Name of the target table</param>
        /// <param name="tableType">Contains table information</param>
        /// <returns>Full initialized DataTable</returns>
        public DataTable TransformCollection(GeoCoderItemCollection collection, string tableName, GeoCoderItemCollectionNames tableType, Dictionary<string, Type> extendedDataColumns)
        {
            // Builds the schema first. Then, for each item, it fills a template row with the key
            // and, in export mode, the original address values. Each result gets its own copy of
            // that template with the result's values added, so an address with three results
            // yields three rows sharing the same key and originals. An item without results
            // contributes the template itself. Columns that depend on the data, such as
            // enrichments, ratings and map links, are added the first time a result needs them, so
            // earlier rows hold DBNull there.
            DataTable dataTable = null;

            //create typofed column
            try
            {
                // Schema errors are traced and wrapped in InvalidCreationException. ExportData
                // passes the inner exception on, so the caller sees the original cause.
                dataTable = CreateDataTable(tableName, tableType, extendedDataColumns);
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError("Fehler beim CreateDataTable.", ex, true);
                throw new InvalidCreationException("Fehler beim CreateDataTable", ex);
            }

            //migrate all stored items
            foreach (GeoCoderItem item in collection)
            {
                // The template row is created by the table but not added to it. It enters the
                // table only at the Unfinished break or when the item has no results.
                DataRow dataRow = dataTable.NewRow();

                //fill key origin value
                if (IDColumn != null)
                {
                    // The key value must be convertible to the key column's type, which
                    // CreateDataTable took from IDColumn.DataType, or string when none is given.
                    dataRow[IDColumn.ColumnName] = item.Address.Key;
                }

                //in export mode fill original values
                if (WriterOptions.Action == DataWriterMethod.None)
                {

                    //fill original input data
                    if (StreetColumn != null)
                    {
                        // Original values are written only when Action is None, because only then
                        // does CreateDataTable create these columns. In Update or Replace mode the
                        // table has no such columns.
                        dataRow[StreetColumn.ColumnName] = item.Address.Street.Original;
                    }
                    if (HousenumberColumn != null)
                    {
                        dataRow[HousenumberColumn.ColumnName] = item.Address.Street.OriginalHousenumber;
                    }
                    if (PLZColumn != null)
                    {
                        dataRow[PLZColumn.ColumnName] = item.Address.OriginalZIP;
                    }
                    if (CityColumn != null)
                    {
                        // Street, house number and ZIP use the stored original input, while the
                        // city uses City.Name.
                        dataRow[CityColumn.ColumnName] = item.Address.City.Name;
                    }
                    if (!string.IsNullOrEmpty(ProvinceColumnName))
                    {
                        dataRow[ProvinceColumnName] = item.Address.Province;
                    }
                    if (!string.IsNullOrEmpty(CountryColumnName))
                    {
                        // The country column's type, taken from CountryColumnNameType, decides the
                        // value. An int or double column stores the ISO value, a string column
                        // stores the country name, and other types leave the cell empty.
                        if (dataTable.Columns[CountryColumnName].DataType == typeof(int) ||
                             dataTable.Columns[CountryColumnName].DataType == typeof(double))
                        {
                            //fill with numeric value
                            dataRow[CountryColumnName] = item.Address.CountryISO;
                        }
                        if (dataTable.Columns[CountryColumnName].DataType == typeof(string))
                        {
                            //fill with text value
                            dataRow[CountryColumnName] = item.Address.CountryName;
                        }
                    }
                    if (tableType == GeoCoderItemCollectionNames.Unfinished)
                    {
                        // The two flags always differ: an item with no results is marked
                        // "Nicht_gefunden", and an item that has results is marked "Verworfen".
                        dataRow["Nicht_gefunden"] = item.Results.Count <= 0;
                        dataRow["Verworfen"] = item.Results.Count > 0;
                    }
                }

                //migrate item results
                foreach (Result.Result result in item.Results)
                {
                    //unfunished => add orginal only
                    if (tableType == GeoCoderItemCollectionNames.Unfinished && item.Results.Count > 0)
                    {
                        // Unfinished tables list addresses, not results. On the first result the
                        // template row is added once and the loop ends, so the results themselves
                        // are never written. Inside this loop the Count test always holds, so the
                        // table type is what decides.
                        dataTable.Rows.Add(dataRow);
                        break;
                    }
                    DataRow newDataRow = dataTable.NewRow();
                    // Cloning the template's ItemArray gives each result row its own copy of the
                    // key and original values, so the same template can serve the next result.
                    newDataRow.ItemArray = (object[])dataRow.ItemArray.Clone();

                    //in update set update coordinates
                    if (WriterOptions.Action == DataWriterMethod.Update || WriterOptions.Action == DataWriterMethod.Replace)
                    {
                        //fill updateSet
                        if (WriterOptions.ColumnLatitude != null)
                        {
                            // Update columns are addressed through UpdateColumnName, so the row
                            // uses the same name CreateDataTable created. That includes the
                            // "_Copy" name of a selected column that shares its name with the key
                            // column.
                            newDataRow[UpdateColumnName(WriterOptions.ColumnLatitude)] = result.Latitude;
                        }
                        if (WriterOptions.ColumnLongitude != null)
                        {
                            newDataRow[UpdateColumnName(WriterOptions.ColumnLongitude)] = result.Longitude;
                        }
                        if (WriterOptions.ColumnPrecision != null)
                        {
                            newDataRow[UpdateColumnName(WriterOptions.ColumnPrecision)] = result.Precision;
                        }
                        if (WriterOptions.ColumnLatitudeStreet != null)
                        {
                            newDataRow[UpdateColumnName(WriterOptions.ColumnLatitudeStreet)] = result.NavigationLatitude;
                        }
                        if (WriterOptions.ColumnLongitudeStreet != null)
                        {
                            newDataRow[UpdateColumnName(WriterOptions.ColumnLongitudeStreet)] = result.NavigationLongitude;
                        }
                        if (WriterOptions.ColumnPrecisionStreet != null)
                        {
                            newDataRow[UpdateColumnName(WriterOptions.ColumnPrecisionStreet)] = result.NavigationPrecision;
                        }
                        if (WriterOptions.ColumnFullRating != null)
                        {
                            // The overall rating is stored as its text form. The geocoding date
                            // below is stored as a short date string formatted with the current
                            // culture.
                            newDataRow[UpdateColumnName(WriterOptions.ColumnFullRating)] = result.FullRatingPercent.ToString();
                        }
                        if (WriterOptions.ColumnGeoDate != null)
                        {
                            newDataRow[UpdateColumnName(WriterOptions.ColumnGeoDate)] = result.GeoDate.ToShortDateString();
                        }
                    }

                    //in export mode set geodatas
                    if (WriterOptions.Action == DataWriterMethod.None)
                    {
                        //fill geo results
                        newDataRow["Geo_" + (StreetColumn != null ? StreetColumn.ColumnName : "Straße")] = result.Address.Street.Original;
                        // Result values use the same Geo_ names CreateDataTable builds for
                        // Finished, Ambiguous and Dropped tables, with the same fallbacks when a
                        // source column is null. Display and navigation coordinates go to their
                        // fixed-name columns.
                        newDataRow["Geo_" + (PLZColumn != null ? PLZColumn.ColumnName : "Plz")] = result.Address.ZIP;
                        newDataRow["Geo_" + (CityColumn != null ? CityColumn.ColumnName : "Ort")] = result.Address.City.Name;
                        newDataRow["Lat_Display"] = result.Latitude;
                        newDataRow["Lon_Display"] = result.Longitude;
                        newDataRow["Präzision_Display"] = result.Precision;
                        newDataRow["Lat_Navigation"] = result.NavigationLatitude;
                        newDataRow["Lon_Navigation"] = result.NavigationLongitude;
                        newDataRow["Präzision_Navigation"] = result.NavigationPrecision;

                        //fill dataEnrichments
                        if (result.DataEnrichment.Count > 0)
                        {
                            // Each enrichment key becomes a column on first use. The column is
                            // created without a type and so holds strings, and rows added before
                            // it have DBNull there. Column order follows the order in which keys
                            // first appear across results.
                            foreach (KeyValuePair<string, string> enrichment in result.DataEnrichment)
                            {
                                if (dataTable.Columns.Contains(enrichment.Key))
                                {
                                    newDataRow[enrichment.Key] = enrichment.Value;
                                }
                                else
                                {
                                    dataTable.Columns.Add(new DataColumn(enrichment.Key));
                                    newDataRow[enrichment.Key] = enrichment.Value;
                                }
                            }
                        }

                        if (result.Ratings.Count > 0)
                        {
                            // All five rating columns are created together, as int columns, the
                            // first time a result carries any rating; later results find them
                            // already present. Each caption follows the source column's caption,
                            // except for the country column, which gets no caption.
                            if (dataTable.Columns.Contains("Rating_" + (StreetColumn != null ? StreetColumn.ColumnName : "Straße")) == false)
                            {
                                DataColumn col = new DataColumn("Rating_" + (StreetColumn != null ? StreetColumn.ColumnName : "Straße"), typeof(int));
                                col.Caption = "Rating_" + (StreetColumn != null ? StreetColumn.Caption : "Straße");
                                dataTable.Columns.Add(col);
                            }
                            if (dataTable.Columns.Contains("Rating_" + (HousenumberColumn != null ? HousenumberColumn.ColumnName : "Hausnr")) == false)
                            {
                                DataColumn col = new DataColumn("Rating_" + (HousenumberColumn != null ? HousenumberColumn.ColumnName : "Hausnr"), typeof(int));
                                col.Caption = "Rating_" + (HousenumberColumn != null ? HousenumberColumn.Caption : "Hausnr");
                                dataTable.Columns.Add(col);
                            }
                            if (dataTable.Columns.Contains("Rating_" + (PLZColumn != null ? PLZColumn.ColumnName : "Plz")) == false)
                            {
                                DataColumn col = new DataColumn("Rating_" + (PLZColumn != null ? PLZColumn.ColumnName : "Plz"), typeof(int));
                                col.Caption = "Rating_" + (PLZColumn != null ? PLZColumn.Caption : "Plz");
                                dataTable.Columns.Add(col);
                            }
                            if (dataTable.Columns.Contains("Rating_" + (CityColumn != null ? CityColumn.ColumnName : "Ort")) == false)
                            {
                                DataColumn col = new DataColumn("Rating_" + (CityColumn != null ? CityColumn.ColumnName : "Ort"), typeof(int));
                                col.Caption = "Rating_" + (CityColumn != null ? CityColumn.Caption : "Ort");
                                dataTable.Columns.Add(col);
                            }
                            if (dataTable.Columns.Contains("Rating_" + (!string.IsNullOrEmpty(CountryColumnName) ? CountryColumnName : "Land")) == false)
                            {
                                dataTable.Columns.Add(new DataColumn("Rating_" + (!string.IsNullOrEmpty(CountryColumnName) ? CountryColumnName : "Land"), typeof(int)));
                            }

                            // Each rating is routed to a column by comparing its key with five
                            // fixed key strings, mapping to street, house number, ZIP, city and
                            // country in that order. A key that matches none of them is ignored.
                            // Because the columns were ensured just above, the first branch of
                            // each pair is the one that runs.
                            foreach (KeyValuePair<string, int> rating in result.Ratings)
                            {
                                if (rating.Key == "f7c5522b-4f7b-450c-beec-f931fdcd0bb7")
                                {
                                    if (dataTable.Columns.Contains("Rating_" + (StreetColumn != null ? StreetColumn.ColumnName : "Straße")))
                                    {
                                        newDataRow["Rating_" + (StreetColumn != null ? StreetColumn.ColumnName : "Straße")] = rating.Value;
                                    }
                                    else
                                    {
                                        DataColumn col = new DataColumn("Rating_" + (StreetColumn != null ? StreetColumn.ColumnName : "Straße"), typeof(int));
                                        col.Caption = "Rating_" + (StreetColumn != null ? StreetColumn.Caption : "Straße");
                                        dataTable.Columns.Add();
                                        newDataRow["Rating_" + (StreetColumn != null ? StreetColumn.ColumnName : "Straße")] = rating.Value;
                                    }
                                }
                                else if (rating.Key == "1af7bf8f-bae3-4463-b6aa-80f1b0794d10")
                                {
                                    if (dataTable.Columns.Contains("Rating_" + (HousenumberColumn != null ? HousenumberColumn.ColumnName : "Hausnr")))
                                    {
                                        newDataRow["Rating_" + (HousenumberColumn != null ? HousenumberColumn.ColumnName : "Hausnr")] = rating.Value;
                                    }
                                    else
                                    {
                                        DataColumn col = new DataColumn("Rating_" + (HousenumberColumn != null ? HousenumberColumn.ColumnName : "Hausnr"), typeof(int));
                                        col.Caption = "Rating_" + (HousenumberColumn != null ? HousenumberColumn.Caption : "Hausnr");
                                        dataTable.Columns.Add();
                                        newDataRow["Rating_" + (HousenumberColumn != null ? HousenumberColumn.ColumnName : "Hausnr")] = rating.Value;
                                    }
                                }
                                else if (rating.Key == "10ccc88b-2d0b-45f8-be75-52c6a3f04dda")
                                {
                                    if (dataTable.Columns.Contains("Rating_" + (PLZColumn != null ? PLZColumn.ColumnName : "Plz")))
                                    {
                                        newDataRow["Rating_" + (PLZColumn != null ? PLZColumn.ColumnName : "Plz")] = rating.Value;
                                    }
                                    else
                                    {
                                        DataColumn col = new DataColumn("Rating_" + (PLZColumn != null ? PLZColumn.ColumnName : "Plz"), typeof(int));
                                        col.Caption = "Rating_" + (PLZColumn != null ? PLZColumn.Caption : "Plz");
                                        dataTable.Columns.Add();
                                        newDataRow["Rating_" + (PLZColumn != null ? PLZColumn.ColumnName : "Plz")] = rating.Value;
                                    }
                                }
                                else if (rating.Key == "3636ce5a-146a-4d66-834a-4bbaeede3643")
                                {
                                    if (dataTable.Columns.Contains("Rating_" + (CityColumn != null ? CityColumn.ColumnName : "Ort")))
                                    {
                                        newDataRow["Rating_" + (CityColumn != null ? CityColumn.ColumnName : "Ort")] = rating.Value;
                                    }
                                    else
                                    {
                                        DataColumn col = new DataColumn("Rating_" + (CityColumn != null ? CityColumn.ColumnName : "Ort"), typeof(int));
                                        col.Caption = "Rating_" + (CityColumn != null ? CityColumn.Caption : "Ort");
                                        dataTable.Columns.Add();
                                        newDataRow["Rating_" + (CityColumn != null ? CityColumn.ColumnName : "Ort")] = rating.Value;
                                    }
                                }
                                else if (rating.Key == "145478e8-8a57-4228-8bd4-f15533b02b2a")
                                {
                                    if (dataTable.Columns.Contains("Rating_" + (!string.IsNullOrEmpty(CountryColumnName) ? CountryColumnName : "Land")))
                                    {
                                        newDataRow["Rating_" + (!string.IsNullOrEmpty(CountryColumnName) ? CountryColumnName : "Land")] = rating.Value;
                                    }
                                    else
                                    {
                                        dataTable.Columns.Add(new DataColumn("Rating_" + (!string.IsNullOrEmpty(CountryColumnName) ? CountryColumnName : "Land"), typeof(int)));
                                        newDataRow["Rating_" + (!string.IsNullOrEmpty(CountryColumnName) ? CountryColumnName : "Land")] = rating.Value;
                                    }
                                }
                            }
                            // The overall rating goes into the int column "Gesamtwert". Like the
                            // per-field ratings, this column is created only when a result has
                            // ratings.
                            if (dataTable.Columns.Contains("Gesamtwert"))
                            {
                                newDataRow["Gesamtwert"] = result.FullRatingPercent;
                            }
                            else
                            {
                                dataTable.Columns.Add(new DataColumn("Gesamtwert", typeof(int)));
                                newDataRow["Gesamtwert"] = result.FullRatingPercent;
                            }
                        }

                        // Every result in export mode gets its geocoding date as text in
                        // "Geo_Datum", which is created on first use.
                        if (dataTable.Columns.Contains("Geo_Datum"))
                        {
                            newDataRow["Geo_Datum"] = result.GeoDate.ToShortDateString();
                        }
                        else
                        {
                            dataTable.Columns.Add(new DataColumn("Geo_Datum"));
                            newDataRow["Geo_Datum"] = result.GeoDate.ToShortDateString();
                        }

                        //fill webmap string columns
                        if (joinBingMapsLink)
                        {
                            // The link columns are added the first time a link is written.
                            // Latitude and longitude are passed as culture-formatted strings, and
                            // the link builders swap commas for dots.
                            if (dataTable.Columns.Contains("BingMaps") == false)
                            {
                                dataTable.Columns.Add(new DataColumn("BingMaps", typeof(string)));
                            }
                            newDataRow["BingMaps"] = CreateBingMapsHyperlink(result.Latitude.ToString(), result.Longitude.ToString());
                        }
                        if (joinGoogleMapsLink)
                        {
                            if (dataTable.Columns.Contains("GoogleMaps") == false)
                            {
                                dataTable.Columns.Add(new DataColumn("GoogleMaps", typeof(string)));
                            }
                            newDataRow["GoogleMaps"] = CreateGoogleMapsHyperlink(result.Latitude.ToString(), result.Longitude.ToString());
                        }
                        if (joinOSMLink)
                        {
                            if (dataTable.Columns.Contains("OpenStreetMaps") == false)
                            {
                                dataTable.Columns.Add(new DataColumn("OpenStreetMaps", typeof(string)));
                            }
                            newDataRow["OpenStreetMaps"] = CreateOsmHyperlink(result.Latitude.ToString(), result.Longitude.ToString());
                        }
                    }

                    // Every result yields one row, except in the Unfinished case that broke out of
                    // the loop above.
                    dataTable.Rows.Add(newDataRow);
                }

                //fallback no result is found
                if (item.Results.Count == 0)
                {
                    // An item without results still appears once. It holds only its key and, in
                    // export mode, its original values; in an Unfinished table it also carries
                    // Nicht_gefunden set to true.
                    dataTable.Rows.Add(dataRow);
                }
            }
            // Sorting by key happens after all rows and dynamic columns exist, so the returned
            // table has its final schema.
            return SortDataTable(dataTable);
        }

        /// <summary>
        /// Exports a geocoder item collection with the given data writer
        /// </summary>
        /// <param name="exportProvider">data writer for the export</param>
        /// <param name="extendedDataColumns">additional data columns</param>
        /// <param name="itemCollection">collection to export</param>
        /// <param name="collectionName">kind of the collection</param>
        /// <param name="action">write method</param>
        /// <param name="conn">connection for excel export</param>
        public void ExportData(IDataWriter exportProvider, Dictionary<string, Type> extendedDataColumns, GeoCoderItemCollection itemCollection, GeoCoderItemCollectionNames collectionName, DataWriterMethod action, OleDbConnection conn)
        {
            // The name stays "-" only for a collection kind not listed below.
            string tableName = "-";
            switch (collectionName)
            {
                case GeoCoderItemCollectionNames.Ambiguous:
                    tableName = TableNameAmbiguous;
                    break;
                case GeoCoderItemCollectionNames.Finished:
                    tableName = TableNameFinished;
                    break;
                case GeoCoderItemCollectionNames.Unfinished:
                    tableName = TableNameUnfinished;
                    break;
                case GeoCoderItemCollectionNames.Statistic:
                    tableName = TableNameStatistic;
                    break;
                case GeoCoderItemCollectionNames.Dropped:
                    tableName = TableNameDropped;
                    break;
                case GeoCoderItemCollectionNames.NotProcessed:
                    tableName = TableNameNotProcessed;
                    break;
            }

            //get exportable table
            System.Data.DataTable transformedTable = null;
            try
            {
                // A null column dictionary is replaced by an empty one before TransformCollection
                // passes it on to CreateDataTable.
                transformedTable = TransformCollection(itemCollection, tableName, collectionName, (extendedDataColumns == null ? new Dictionary<string, Type>() : extendedDataColumns));
            }
            catch (Exception ex)
            {
                // The inner exception, when present, is passed as the cause. A schema error
                // therefore arrives with the InvalidCreationException's own cause rather than the
                // wrapper.
                throw new DataExportException("Fehler beim Exportieren von Adressen; Tabelle:" + tableName, ex.InnerException != null ? ex.InnerException : ex);
            }

            //export to target
            try
            {
                // The writer is chosen by the runtime type's name rather than by a type test, so a
                // derived writer with another class name goes to the generic Write branch. The
                // text writer takes a file path per collection kind from its FileList; when no
                // path is configured, nothing is written and no error is raised. The Excel writer
                // also receives the action and the shared OleDbConnection.
                if (exportProvider.GetType().Name == "TextDataWriter")
                {
                    TextDataWriter txtWriter = (TextDataWriter)exportProvider;

                    string filePath = "";

                    switch (collectionName)
                    {
                        case GeoCoderItemCollectionNames.Ambiguous:
                            // FileList is looked up with the fixed default names, whatever the
                            // TableName properties currently hold.
                            if (txtWriter.FileList.ContainsKey("Ambiguous"))
                            {
                                filePath = (string)txtWriter.FileList["Ambiguous"];
                            }
                            break;
                        case GeoCoderItemCollectionNames.Finished:
                            if (txtWriter.FileList.ContainsKey("Finished"))
                            {
                                filePath = (string)txtWriter.FileList["Finished"];
                            }
                            break;
                        case GeoCoderItemCollectionNames.Unfinished:
                            if (txtWriter.FileList.ContainsKey("Unfinished"))
                            {
                                filePath = (string)txtWriter.FileList["Unfinished"];
                            }
                            break;
                        case GeoCoderItemCollectionNames.Statistic:
                            if (txtWriter.FileList.ContainsKey("Statistic"))
                            {
                                filePath = (string)txtWriter.FileList["Statistic"];
                            }
                            break;
                        case GeoCoderItemCollectionNames.Dropped:
                            if (txtWriter.FileList.ContainsKey("Dropped"))
                            {
                                filePath = (string)txtWriter.FileList["Dropped"];
                            }
                            break;
                        case GeoCoderItemCollectionNames.NotProcessed:
                            if (txtWriter.FileList.ContainsKey("NotProcessed"))
                            {
                                filePath = (string)txtWriter.FileList["NotProcessed"];
                            }
                            break;
                    }

                    if (!string.IsNullOrEmpty(filePath))
                    {
                        txtWriter.Write(transformedTable, filePath);
                    }
                }
                else if (exportProvider.GetType().Name == "ExcelDataWriter")
                {
                    (exportProvider as ExcelDataWriter).Write(transformedTable, tableName, action, conn);
                }
                else
                {
                    // Generic writers receive the configured table name and the write method;
                    // FileList plays no part here.
                    exportProvider.Write(transformedTable, tableName, action);
                }
            }
            catch (DataWriter.Exceptions.FileAlreadyOpenedException ex)
            {
                // A file-in-use error is raised again as the same exception type, carrying only
                // its message, so callers can tell it apart from other export failures. The
                // original stack trace is not carried along.
                throw new DataWriter.Exceptions.FileAlreadyOpenedException(ex.Message);
            }
            catch (Exception ex)
            {
                // Any other writer failure is wrapped in DataExportException with the writer's
                // message and the original error as inner exception.
                throw new DataExportException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Export geo process statistic data
        /// </summary>
        /// <param name="exportProvider">data writer for the export</param>
        /// <param name="statistic">process statistic</param>
        /// <param name="filterSettings">rating filter settings</param>
        /// <param name="duration">duration of processing</param>
        /// <param name="usedGeoCoder">used geocoder</param>
        /// <param name="usedCredits">used credits</param>
        /// <param name="conn">connection for excel export</param>
        /// <returns>true on success</returns>
        public bool ExportStatistic(IDataWriter exportProvider, GeoCoderProcessStatistic statistic, Dictionary<string, string> filterSettings, string duration,
            string usedGeoCoder, int usedCredits, OleDbConnection conn)
        {

            // Unlike ExportData, this method lets no exception out. Every failure, including one
            // while building the table, is traced and reported as false. The same name-based
            // dispatch is used, but the Excel and generic writers are called without a write
            // method.
            try
            {
                System.Data.DataTable transformedTable = TransformStatistic(statistic, duration, TableNameStatistic, usedGeoCoder, filterSettings, usedCredits);

                if (exportProvider.GetType().Name == "TextDataWriter")
                {
                    TextDataWriter txtWriter = (TextDataWriter)exportProvider;
                    // The text writer's statistic path is read with the "Statistic" key, and
                    // nothing is written when that path is empty.
                    if (!string.IsNullOrEmpty((string)txtWriter.FileList["Statistic"]))
                    {
                        txtWriter.Write(transformedTable, (string)txtWriter.FileList["Statistic"]);
                    }
                }
                else if (exportProvider.GetType().Name == "ExcelDataWriter")
                {
                    (exportProvider as ExcelDataWriter).Write(transformedTable, TableNameStatistic, conn);
                }
                else
                {
                    // Returning true means only that the chosen writer returned without throwing.
                    exportProvider.Write(transformedTable, TableNameStatistic);
                }

                return true;
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
                return false;
            }
        }

        /// <summary>
        /// create base exportable table for geocoder results
        /// </summary>
        /// <param name="tableName">tablename of table</param>
        /// <param name="exportCollection">collection to export</param>
        /// <returns>inzialized datatable for export</returns>
        private DataTable CreateDataTable(string tableName, GeoCoderItemCollectionNames exportCollection, Dictionary<string, Type> extendedDataColumns)
        {
            // Column order is fixed: the key column first, then either the update columns (Update
            // or Replace) or the original address columns followed by the result columns for the
            // collection kind (None). A name that already exists gets "_Copy" appended once, and
            // the check uses DataColumnCollection.Contains, which ignores case. Only one suffix is
            // tried, so a name whose "_Copy" form also exists makes Add throw
            // DuplicateNameException.
            DataTable dataTable = new DataTable(tableName);
            // In update mode (Update, and Replace of the combined export) the table takes the
            // writer's target table name instead of the requested name. The Ambiguous test below
            // still compares the requested tableName, not this name.
            if (WriterOptions.Action == DataWriterMethod.Update || WriterOptions.Action == DataWriterMethod.Replace)
            {
                dataTable = new DataTable(WriterOptions.TableName);
            }

            DataColumn dataColumn = null;
            //for database source allways fill the key column to identify records
            if (IDColumn != null)
            {
                // The key keeps the source type, or string when none is given. In Update or
                // Replace mode it becomes the table's primary key, except for the table named
                // TableNameAmbiguous. With the key set, adding a second row with the same key
                // value throws ConstraintException, so such a table can hold each key only once.
                dataColumn = new DataColumn(IDColumn.ColumnName, (IDColumn.DataType != null ? IDColumn.DataType : typeof(string)));
                dataColumn.Caption = IDColumn.Caption;
                dataTable.Columns.Add(dataColumn);

                //set key column as primaray key for update statements
                if ((WriterOptions.Action == DataWriterMethod.Update || WriterOptions.Action == DataWriterMethod.Replace) && tableName != TableNameAmbiguous)
                {
                    //table primary keywith datacolumn is safer to get referenz copy not a value copy of the datacolumn
                    dataTable.PrimaryKey = new DataColumn[] { dataColumn };
                }
            }
            //in update mode add the columns from selection
            if (WriterOptions.Action == DataWriterMethod.Update || WriterOptions.Action == DataWriterMethod.Replace)
            {
                //add latitude columns
                if (WriterOptions.ColumnLatitude != null)
                {
                    // Update columns take the selected column's name and caption. Latitude,
                    // longitude and their street variants are Double, both precisions and the
                    // geocoding date are string, and the overall rating is Double.
                    string newColumnName = WriterOptions.ColumnLatitude.ColumnName;
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName += "_Copy";
                    }

                    dataColumn = new DataColumn(newColumnName, typeof(Double));
                    dataColumn.Caption = WriterOptions.ColumnLatitude.Caption;
                    dataTable.Columns.Add(dataColumn);
                }

                //add longitude columns
                if (WriterOptions.ColumnLongitude != null)
                {
                    string newColumnName = WriterOptions.ColumnLongitude.ColumnName;
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName += "_Copy";
                    }

                    dataColumn = new DataColumn(newColumnName, typeof(Double));
                    dataColumn.Caption = WriterOptions.ColumnLongitude.Caption;
                    dataTable.Columns.Add(dataColumn);
                }

                //add precision columns
                if (WriterOptions.ColumnPrecision != null)
                {
                    string newColumnName = WriterOptions.ColumnPrecision.ColumnName;
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName += "_Copy";
                    }

                    dataColumn = new DataColumn(newColumnName, typeof(string));
                    dataColumn.Caption = WriterOptions.ColumnPrecision.Caption;
                    dataTable.Columns.Add(dataColumn);
                }

                //add streetlatitude columns
                if (WriterOptions.ColumnLatitudeStreet != null)
                {
                    string newColumnName = WriterOptions.ColumnLatitudeStreet.ColumnName;
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName += "_Copy";
                    }

                    dataColumn = new DataColumn(newColumnName, typeof(Double));
                    dataColumn.Caption = WriterOptions.ColumnLatitudeStreet.Caption;
                    dataTable.Columns.Add(dataColumn);
                }

                //add streetlongitude columns
                if (WriterOptions.ColumnLongitudeStreet != null)
                {
                    string newColumnName = WriterOptions.ColumnLongitudeStreet.ColumnName;
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName += "_Copy";
                    }

                    dataColumn = new DataColumn(newColumnName, typeof(Double));
                    dataColumn.Caption = WriterOptions.ColumnLongitudeStreet.Caption;
                    dataTable.Columns.Add(dataColumn);
                }

                //add streetprecision columns
                if (WriterOptions.ColumnPrecisionStreet != null)
                {
                    string newColumnName = WriterOptions.ColumnPrecisionStreet.ColumnName;
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName += "_Copy";
                    }

                    dataColumn = new DataColumn(newColumnName, typeof(string));
                    dataColumn.Caption = WriterOptions.ColumnPrecisionStreet.Caption;
                    dataTable.Columns.Add(dataColumn);
                }


                //add geodate columns
                if (WriterOptions.ColumnGeoDate != null)
                {
                    string newColumnName = WriterOptions.ColumnGeoDate.ColumnName;
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName += "_Copy";
                    }

                    dataColumn = new DataColumn(newColumnName, typeof(string));
                    dataColumn.Caption = WriterOptions.ColumnGeoDate.Caption;
                    dataTable.Columns.Add(dataColumn);
                }

                //add FullRatingPercent columns
                if (WriterOptions.ColumnFullRating != null)
                {
                    string newColumnName = WriterOptions.ColumnFullRating.ColumnName;
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName += "_Copy";
                    }

                    dataColumn = new DataColumn(newColumnName, typeof(Double));
                    dataColumn.Caption = WriterOptions.ColumnFullRating.Caption;
                    dataTable.Columns.Add(dataColumn);
                }
            }

            //in imports mode add the original datacolumns
            if (WriterOptions.Action == DataWriterMethod.None)
            {
                //original street
                if (StreetColumn != null)
                {
                    // Original columns keep the source name and type, but their caption is the
                    // final column name, including any "_Copy", rather than the source caption.
                    string newColumnName = StreetColumn.ColumnName;
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName += "_Copy";
                    }

                    dataColumn = new DataColumn(newColumnName, (StreetColumn.DataType != null ? StreetColumn.DataType : typeof(string)));
                    dataColumn.Caption = newColumnName;

                    dataTable.Columns.Add(dataColumn);
                }
                //original housenumber
                if (HousenumberColumn != null)
                {
                    string newColumnName = HousenumberColumn.ColumnName;
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName += "_Copy";
                    }

                    dataColumn = new DataColumn(newColumnName, (HousenumberColumn.DataType != null ? HousenumberColumn.DataType : typeof(string)));
                    dataColumn.Caption = newColumnName;

                    dataTable.Columns.Add(dataColumn);
                }
                //original plz
                if (PLZColumn != null)
                {
                    string newColumnName = PLZColumn.ColumnName;
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName += "_Copy";
                    }

                    // The ZIP column is always string, whatever the source type, so a value such
                    // as "01067" keeps its leading zero.
                    dataColumn = new DataColumn(newColumnName, typeof(string));
                    dataColumn.Caption = newColumnName;
                    dataTable.Columns.Add(dataColumn);
                }
                //original city
                if (CityColumn != null)
                {
                    string newColumnName = CityColumn.ColumnName;
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName += "_Copy";
                    }

                    dataColumn = new DataColumn(newColumnName, (CityColumn.DataType != null ? CityColumn.DataType : typeof(string)));
                    dataColumn.Caption = newColumnName;
                    dataTable.Columns.Add(dataColumn);
                }
                //original povince
                if (!string.IsNullOrEmpty(ProvinceColumnName))
                {
                    string newColumnName = ProvinceColumnName;
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName += "_Copy";
                    }

                    // Province and country columns get no caption and take their type from the
                    // matching Type property, or string when it is null.
                    dataColumn = new DataColumn(newColumnName, (ProvinceColumnNameType != null ? ProvinceColumnNameType : typeof(string)));
                    dataTable.Columns.Add(dataColumn);
                }
                //original country
                if (!string.IsNullOrEmpty(CountryColumnName))
                {
                    string newColumnName = CountryColumnName;
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName += "_Copy";
                    }

                    dataColumn = new DataColumn(newColumnName, (CountryColumnNameType != null ? CountryColumnNameType : typeof(string)));
                    dataTable.Columns.Add(dataColumn);
                }

                //on result cols add geocoderesults
                if (exportCollection == GeoCoderItemCollectionNames.Finished ||
                     exportCollection == GeoCoderItemCollectionNames.Ambiguous ||
                     exportCollection == GeoCoderItemCollectionNames.Dropped)
                {
                    //add Columns alaways new at the end of the first set
                    string newColumnName = "Geo_" + (StreetColumn != null ? StreetColumn.ColumnName : "Straße");
                    // Result columns are named after the source column's name and captioned after
                    // its caption. For example, a street column named "Strasse" with caption
                    // "Straße" yields "Geo_Strasse" captioned "Geo_Straße". Only Finished,
                    // Ambiguous and Dropped tables get these columns.
                    string newCaption = "Geo_" + (StreetColumn != null ? StreetColumn.Caption : "Straße");
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName = "Geo_" + (StreetColumn != null ? StreetColumn.ColumnName : "Straße") + "_Copy";
                        newCaption = "Geo_" + (StreetColumn != null ? StreetColumn.Caption : "Straße") + "_Copy";
                    }
                    dataColumn = new DataColumn(newColumnName, typeof(string));
                    dataColumn.Caption = newCaption;
                    dataTable.Columns.Add(dataColumn);

                    newColumnName = "Geo_" + (PLZColumn != null ? PLZColumn.ColumnName : "Plz");
                    newCaption = "Geo_" + (PLZColumn != null ? PLZColumn.Caption : "Plz");
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName = "Geo_" + (PLZColumn != null ? PLZColumn.ColumnName : "Plz") + "_Copy";
                        newCaption = "Geo_" + (PLZColumn != null ? PLZColumn.Caption : "Plz") + "_Copy";
                    }
                    dataColumn = new DataColumn(newColumnName, typeof(string));
                    dataColumn.Caption = newCaption;
                    dataTable.Columns.Add(dataColumn);

                    newColumnName = "Geo_" + (CityColumn != null ? CityColumn.ColumnName : "Ort");
                    newCaption = "Geo_" + (CityColumn != null ? CityColumn.Caption : "Ort");
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName = "Geo_" + (CityColumn != null ? CityColumn.ColumnName : "Ort") + "_Copy";
                        newCaption = "Geo_" + (CityColumn != null ? CityColumn.Caption : "Ort") + "_Copy";
                    }
                    dataColumn = new DataColumn(newColumnName, typeof(string));
                    dataColumn.Caption = newCaption;
                    dataTable.Columns.Add(dataColumn);
                    

                    // Display and navigation values use fixed names, with Double for coordinates
                    // and string for precision.
                    newColumnName = "Lat_Display";
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName = "Lat_Display_Copy";
                    }
                    dataColumn = new DataColumn(newColumnName, typeof(Double));
                    dataTable.Columns.Add(dataColumn);

                    newColumnName = "Lon_Display";
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName = "Lon_Display_Copy";
                    }
                    dataColumn = new DataColumn(newColumnName, typeof(Double));
                    dataTable.Columns.Add(dataColumn);

                    newColumnName = "Präzision_Display";
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName = "Präzision_Display_Copy";
                    }
                    dataColumn = new DataColumn(newColumnName, typeof(string));
                    dataTable.Columns.Add(dataColumn);

                    newColumnName = "Lat_Navigation";
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName = "Lat_Navigation_Copy";
                    }
                    dataColumn = new DataColumn(newColumnName, typeof(Double));
                    dataTable.Columns.Add(dataColumn);

                    newColumnName = "Lon_Navigation";
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName = "Lon_Navigation_Copy";
                    }
                    dataColumn = new DataColumn(newColumnName, typeof(Double));
                    dataTable.Columns.Add(dataColumn);

                    newColumnName = "Präzision_Navigation";
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName = "Präzision_Navigation_Copy";
                    }
                    dataColumn = new DataColumn(newColumnName, typeof(string));
                    dataTable.Columns.Add(dataColumn);
                }
                if (exportCollection == GeoCoderItemCollectionNames.Unfinished)
                {
                    //add Columns alaways new at the end of the first set
                    string newColumnName = "Nicht_gefunden";
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName = "Nicht_gefunden_Copy";
                    }
                    // Unfinished tables get two bool flags instead of result columns, and
                    // TransformCollection sets them per address.
                    dataColumn = new DataColumn(newColumnName, typeof(bool));
                    dataTable.Columns.Add(dataColumn);

                    newColumnName = "Verworfen";
                    if (dataTable.Columns.Contains(newColumnName))
                    {
                        newColumnName = "Verworfen_Copy";
                    }
                    dataColumn = new DataColumn(newColumnName, typeof(bool));
                    dataTable.Columns.Add(dataColumn);
                }

            }

            // For the NotProcessed and Statistic kinds the schema ends here, with only the key and
            // the original columns.
            return dataTable;
        }
        /// <summary>
        /// Name of the update column that CreateDataTable added for a selected column: one that
        /// shares its name with the ID column (compared without case, as the table does) got the
        /// "_Copy" suffix there.
        /// </summary>
        private string UpdateColumnName(DataColumn column)
        {
            return IDColumn != null && string.Compare(column.ColumnName, IDColumn.ColumnName, true) == 0 ? column.ColumnName + "_Copy" : column.ColumnName;
        }

        //sort datatable
        private DataTable SortDataTable(DataTable dt)
        {
            // Without a key column there is nothing to sort by, so the table is returned as built.
            if (IDColumn == null)
            {
                return dt;
            }
            // Rows are selected from a copy because clearing the table below removes its own rows.
            // Select with no filter returns every row, ordered by key ascending, and the brackets
            // allow key names with spaces. Ordering follows the key column's type, so string keys
            // sort as text ("10" before "9") and numeric keys sort by value.
            DataRow[] rows = dt.Copy().Select(null, "[" + IDColumn.ColumnName + "] ASC");
            dt.Clear();
            foreach (DataRow dr in rows)
            {
                DataRow newRow = dt.NewRow();
                // Values are copied into new rows of the same table, so the returned instance
                // keeps its name, columns and primary key.
                newRow.ItemArray = dr.ItemArray;
                dt.Rows.Add(newRow);
            }
            return dt;
        }

        private string CreateBingMapsHyperlink(string lat, string lon)
        {
            try
            {
                // The link format comes from the application settings, with latitude as {0} and
                // longitude as {1}. Commas become dots, so a culture that writes 48,137 yields
                // 48.137. If formatting throws, for example because the setting uses a placeholder
                // beyond these two, the error is traced and a built-in link is returned instead.
                return string.Format(Properties.Settings.Default.exportLinkBing, lat.Replace(',', '.'), lon.Replace(',', '.'));
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
                return "http://www.bing.com/maps/?v=2&q=" + lat.Replace(',', '.') + "%09" + lon.Replace(',', '.');
            }
        }

        private string CreateGoogleMapsHyperlink(string lat, string lon)
        {
            try
            {
                return string.Format(Properties.Settings.Default.exportLinkGoogle, lat.Replace(',', '.'), lon.Replace(',', '.'));
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
                // The fallback joins the dot-decimal latitude and longitude with an encoded tab
                // character as the search query.
                return "http://maps.google.de/maps?q=" + lat.Replace(',', '.') + "%09" + lon.Replace(',', '.');
            }
        }

        private string CreateOsmHyperlink(string lat, string lon)
        {
            try
            {
                // The OSM format receives four arguments, latitude and longitude twice, as {0} to
                // {3}. The built-in fallback below uses them for the view position and for the
                // marker, with a fixed zoom of 15.
                return string.Format(Properties.Settings.Default.exportLinkOSM, lat.Replace(',', '.'), lon.Replace(',', '.'),
                    lat.Replace(',', '.'), lon.Replace(',', '.'));
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
                return "http://www.openstreetmap.org/?lat=" + lat.Replace(',', '.') + "&lon=" + lon.Replace(',', '.') + "&mlat=" +
                        lat.Replace(',', '.') + "&mlon=" + lon.Replace(',', '.') + "&zoom=15";
            }
        }
    }
}
