/*
 * Writes geocoding results to a semicolon-separated UTF-8 file under the local application data
 * folder. Create must be called first: it opens the file, writes the header row and sets
 * IsInitialized, and until then Write does nothing. Each Write appends one row per result of an
 * item and flushes. Dispose flushes and closes the writer, and Delete removes the file. The filter
 * passed to Create decides which rating columns each row gets and in what order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using BriveVik.Common.Logging;

namespace BriveVik.GeoCoder.Common.Backup
{
    public class BackupLogger
    {
        private StreamWriter _writer;
        /// <summary>
        /// Only its keys are used, and they fix the order of the per-criterion rating columns in
        /// every row.
        /// </summary>
        private Dictionary<string, string> _filter;
        private string _filePath = "";

        public BackupLogger()
        {
            IsInitialized = false;
            BackupDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
        }

        public bool IsInitialized { get; private set; }

        public string BackupDir { get; private set; }

        public void Create(Dictionary<string, string> filter)
        {
            _filter = filter;
            // The timestamp is to the second, so two calls within the same second get the same
            // name and the older file is deleted below.
            string time = System.DateTime.Now.ToString("dd.MM.yyyy_HH_mm_ss");
            string strFilename = "ZenleVex_Backup_Ergebnis_" + time + ".csv";

            FileVersionInfo productVersionInfo =
            FileVersionInfo.GetVersionInfo(LogFileTraceListener.ExecutablePath);
            int maj = productVersionInfo.ProductMajorPart;
            int min = productVersionInfo.ProductMinorPart;

            // Fixed subfolders are combined with the executable's product major and minor version,
            // so version 3.2 writes into a folder named "3.2" and each version keeps its own
            // backups.
            string path = System.IO.Path.Combine(BackupDir, "Evnetro+Tellerix", "ZenleVex", string.Format("{0}.{1}", maj, min), "Backup");
            string strFilenamePath = System.IO.Path.Combine(path, strFilename);
            _filePath = strFilenamePath;
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            if (File.Exists(strFilenamePath))
            {
                File.Delete(strFilenamePath);
            }
            // The StreamWriter takes over this stream and closes it together with itself in
            // Dispose.
            FileStream stream = File.Open(strFilenamePath, FileMode.Create);
            _writer = new StreamWriter(stream, Encoding.UTF8);
            WriteHeader();
            IsInitialized = true;
        }

        /// <summary>
        /// The header has 24 columns, five of them fixed rating columns. Rows line up with it only
        /// when the filter holds five criteria in this order.
        /// </summary>
        private void WriteHeader()
        {
            if (_writer == null)
            {
                return;
            }
            StringBuilder buffer = new StringBuilder();
            buffer.Append("Key;");
            buffer.Append("Straße;");
            buffer.Append("Plz;");
            buffer.Append("Stadt;");
            buffer.Append("Land;");
            buffer.Append("Geo_Straße;");
            buffer.Append("Geo_Plz;");
            buffer.Append("Geo_Stadt;");
            buffer.Append("GeoLand;");
            buffer.Append("Lat_Display;");
            buffer.Append("Lon_Display;");
            buffer.Append("Präzision_Display;");
            buffer.Append("Lat_Navigation;");
            buffer.Append("Lon_Navigation;");
            buffer.Append("Präzision_Navigation;");
            buffer.Append("Qualität;");
            buffer.Append("Status;");
            buffer.Append("Rating_Land;");
            buffer.Append("Rating_Postleitzahl;");
            buffer.Append("Rating_Ort;");
            buffer.Append("Rating_Straße;");
            buffer.Append("Rating_Hausnummer;");
            buffer.Append("Gesamtwert;");
            buffer.Append("Geo_Datum");
            _writer.WriteLine(buffer.ToString());
        }

        /// <summary>
        /// Removes the backup file if it exists, then clears the path and IsInitialized. When the
        /// file is already gone, nothing changes.
        /// </summary>
        public void Delete()
        {
            if(File.Exists(_filePath))
            {
                File.Delete(_filePath);
                _filePath = "";
                IsInitialized = false;
            }
        }

        /// <summary>
        /// Writes one row per result, so an item without results adds nothing. The input address
        /// columns repeat on every row of the same item.
        /// </summary>
        public void Write(GeoCoderItem item)
        {
            if (_writer == null)
            {
                return;
            }
            foreach (Result.Result result in item.Results)
            {
                StringBuilder buffer = new StringBuilder();
                buffer.Append(item.Address.Key);
                buffer.Append(";");
                buffer.Append(item.Address.Street.Original);
                buffer.Append(";");
                buffer.Append(item.Address.ZIP);
                buffer.Append(";");
                buffer.Append(item.Address.City.Name);
                buffer.Append(";");
                buffer.Append(item.Address.CountryName);
                buffer.Append(";");
                buffer.Append(result.Address.Street.Original);
                buffer.Append(";");
                buffer.Append(result.Address.ZIP);
                buffer.Append(";");
                buffer.Append(result.Address.City.Name);
                buffer.Append(";");
                buffer.Append(result.Address.CountryName);
                buffer.Append(";");
                buffer.Append(result.Latitude);
                buffer.Append(";");
                buffer.Append(result.Longitude);
                buffer.Append(";");
                buffer.Append(result.Precision);
                buffer.Append(";");
                buffer.Append(result.NavigationLatitude);
                buffer.Append(";");
                buffer.Append(result.NavigationLongitude);
                buffer.Append(";");
                buffer.Append(result.NavigationPrecision);
                buffer.Append(";");
                buffer.Append(result.Quality);
                buffer.Append(";");
                buffer.Append(result.State);
                // Each filter key adds a separator even when the result has no rating for it. That
                // leaves an empty cell, so later columns keep their place.
                foreach (string criterion in _filter.Keys)
                {
                    buffer.Append(";");
                    int rating;
                    if (result.Ratings.TryGetValue(criterion, out rating))
                        buffer.Append(string.Format("{0}", rating));
                }
                buffer.Append(";");
                buffer.Append(result.FullRatingPercent);
                buffer.Append(";");
                buffer.Append(result.GeoDate.ToString("dd.MM.yyyy HH:mm:ss"));
                _writer.WriteLine(buffer.ToString());
            }
            // Flushing after every item keeps already written rows on disk if the process ends
            // before Dispose.
            _writer.Flush();
        }

        /// <summary>
        /// Setting _writer to null makes later Write and Dispose calls return early, so a second
        /// Dispose does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_writer == null)
            {
                return;
            }
            IsInitialized = false;
            _writer.Flush();
            _writer.Close();
            _writer.Dispose();
            _writer = null;
        }
    }
}
