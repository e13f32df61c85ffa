using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using BriveVik.Common.Logging;
using BriveVik.Data;
using BriveVik.DataWriter;
using BriveVik.GeoCoder.Common;
using BriveVik.GeoCoder.Common.Country;
using BriveVik.GeoCoder.Common.EventArgs;
using BriveVik.GeoCoder.Common.Export;
using BriveVik.GeoCoder.Filter;
using BriveVik.GeoCoder.GeoCoderProcess;

namespace BriveVik.GeoCoder.Engine
{
    /// <summary>
    /// The program's state shared by all wizard pages: chosen geocoders, import and export,
    /// assigned columns and the running geocoding process.
    /// </summary>
    public class GeoCoderApplication
    {
        private static GeoCoderApplication m_Current;

        private BriveVik.GeoCoder.GeoCoderProcess.GeoCoderProcess m_GeoCoderProcess;
        /// <summary>
        /// Remaining volume of each web geocoder when it took its first address in the current
        /// process; GetUsedCredits compares it with the volume left now.
        /// </summary>
        private Dictionary<IGeoCoderWeb, int> m_StartCredits = new Dictionary<IGeoCoderWeb, int>();

        /// <summary>
        /// Created on first use; from then on TraceHelper's lines also go to the log file.
        /// </summary>
        public static GeoCoderApplication Current
        {
            get
            {
                if (m_Current == null)
                {
                    m_Current = new GeoCoderApplication();
                }
                return m_Current;
            }
        }

        private GeoCoderApplication()
        {
            LogFile = new LogFileTraceListener();
            Trace.Listeners.Add(LogFile);

            GeoCoderManager = new GeoCoderManager();
            Version = new VersionChecker();
            Debug = new DumpCreator();
            License = new GeoCoderLincenseInfo();
            Export = new Export();
            ConfigurationManager = new ConfigurationManager();
            CountryManager = new ISOCountryManager();
            CountryISO = 276;
            Duration = "";
        }

        public GeoCoderManager GeoCoderManager { get; private set; }

        public VersionChecker Version { get; private set; }

        public DumpCreator Debug { get; private set; }

        public GeoCoderLincenseInfo License { get; private set; }

        public LogFileTraceListener LogFile { get; private set; }

        public Export Export { get; private set; }

        public ConfigurationManager ConfigurationManager { get; private set; }

        public ISOCountryManager CountryManager { get; private set; }

        /// <summary>
        /// The MEF loader of the geocoder and filter plug-ins.
        /// </summary>
        public LibLoader FileLoader
        {
            get { return LibLoader.Current; }
        }

        public IDataProvider ImportDataProvider { get; set; }

        public IDataWriter ExportDataProvider { get; set; }

        /// <summary>
        /// The imported table.
        /// </summary>
        public DataTable DataSource { get; set; }

        // Names of the assigned columns of the imported table; null when not assigned.
        public string IDColumn { get; set; }
        public string StreetColumn { get; set; }
        public string HouseNumberColumn { get; set; }
        public string PLZColumn { get; set; }
        public string CityColumn { get; set; }
        public string CountryColumn { get; set; }

        public string CountryDefault { get; set; }

        public int CountryISO { get; set; }

        public string Duration { get; set; }

        public bool IsReverseGeocoding { get; set; }

        public BriveVik.GeoCoder.GeoCoderProcess.GeoCoderProcess GeoCoderProcess
        {
            get { return m_GeoCoderProcess; }
            set
            {
                if (m_GeoCoderProcess != null)
                {
                    m_GeoCoderProcess.BeforeProcessAddress -= GeoCoderProcess_BeforeProcessAddress;
                }
                m_GeoCoderProcess = value;
                m_StartCredits.Clear();
                if (m_GeoCoderProcess != null)
                {
                    m_GeoCoderProcess.BeforeProcessAddress += GeoCoderProcess_BeforeProcessAddress;
                }
            }
        }

        private void GeoCoderProcess_BeforeProcessAddress(object sender, ProcessGeoCoderItemEventArgs e)
        {
            SingleGeoCoderProcess process = sender as SingleGeoCoderProcess;
            IGeoCoderWeb geoCoder = process == null ? null : process.GeoCoderDefinition.CurrentGeoCoder as IGeoCoderWeb;
            if (geoCoder != null && !m_StartCredits.ContainsKey(geoCoder))
            {
                m_StartCredits.Add(geoCoder, GetAvalibleTransactions(geoCoder));
            }
        }

        /// <summary>
        /// Runs the request on the thread pool, so waiting for it on the UI thread cannot block
        /// its own continuation.
        /// </summary>
        private static int GetAvalibleTransactions(IGeoCoderWeb geoCoder)
        {
            return Task.Run(() => geoCoder.GetTransactionInfo()).GetAwaiter().GetResult().AvalibleTransactions;
        }

        /// <summary>
        /// Writes the work items with their results as .ltconflict file.
        /// </summary>
        public void SerializeGeoCoderConflictFile(string fileName)
        {
            XDocument document = new XDocument(new XDeclaration("1.0", "utf-8", "yes"),
                GeoCoderProcess.ProcessList.WorkItems.Serialize("GeoCoderItems"));
            document.Save(fileName);
        }

        /// <summary>
        /// Volume the web geocoders used since they took their first address in this process.
        /// </summary>
        public int GetUsedCredits()
        {
            return m_StartCredits.Sum(pair => pair.Value - GetAvalibleTransactions(pair.Key));
        }

        public string GetUsedGeoCoder()
        {
            return GeoCoderManager.ToString();
        }

        /// <summary>
        /// The rating criteria in use with their weights, and the threshold.
        /// </summary>
        public Dictionary<string, string> GetFilterSettings()
        {
            Dictionary<string, string> settings = new Dictionary<string, string>();
            foreach (IFilter filter in GeoCoderProcess.FilterManager.Filter.Values.Where(f => f.UseFilter))
            {
                settings.Add(filter.Name + ":", filter.GetFilterParameter("percentage") + " %");
            }
            settings.Add("Schwellenwert:", GeoCoderProcess.FilterManager.MinPercentageValue + " %");
            return settings;
        }
    }
}
