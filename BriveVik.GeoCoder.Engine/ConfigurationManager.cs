/*
 * Saves the current geocoder settings as an XML file. SaveConfiguration picks a target folder,
 * builds an XDocument from the Save flag and from values read off GeoCoderApplication.Current, and
 * then writes it out. Errors during building or writing are logged through TraceHelper.TraceError
 * and not rethrown, so callers get no failure signal.
 */
namespace BriveVik.GeoCoder.Engine
{
    using BriveVik.Common.Logging;
    using System;
    using System.IO;
    using System.Text;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Linq;

    public class ConfigurationManager
    {
        #region Fields (3) 

        protected string m_ConfigPath;
        protected bool m_SaveConfig;
        protected bool m_UseConfig;

        #endregion Fields 

        #region Constructors (1) 

        public ConfigurationManager()
        {
        }

        #endregion Constructors 

        #region Properties (3) 

        public string ConfigPath
        {
            get{ return m_ConfigPath; }
            set { m_ConfigPath = value; }
        }

        public bool SaveConfig
        {
            get{ return m_SaveConfig; }
            set{ m_SaveConfig = value; }
        }

        /// <summary>
        /// Read-only here, so the protected field can only be changed inside this class or a
        /// derived type; it defaults to false.
        /// </summary>
        public bool UseConfig
        {
            get{ return m_UseConfig; }
        }

        #endregion Properties 

        #region Methods (1) 

        public void SaveConfiguration()
        {
            // A null or empty path falls back to the startup folder, and that value is stored back
            // into ConfigPath so later saves reuse it.
            if (string.IsNullOrEmpty(this.ConfigPath))
                this.ConfigPath = Application.StartupPath;

            // A missing folder is logged and the save is abandoned; no directory is created.
            if (!Directory.Exists(this.ConfigPath))
            {
                TraceHelper.TraceError(new DirectoryNotFoundException("Directory: " + this.ConfigPath + " not found!"), true);
                return;
            }

            XDocument _configDocument = new XDocument();

            try
            {
                _configDocument.Declaration = new XDeclaration("1.0", "utf-8", "yes");

                XElement _config = new XElement("config", new XAttribute("Save", this.SaveConfig));
                _config.Add(new XElement("DefaultCountry", GeoCoderApplication.Current.CountryDefault));
                // If ImportDataProvider is null, this throws, the outer catch logs it, and no file
                // is written.
                _config.Add(new XElement("DefaultImportProvider", GeoCoderApplication.Current.ImportDataProvider.Caption));
                _config.Add(new XElement("DefaultExportProvider", "EXPORT_PROVIDER_NAME"));

                XElement _columns = new XElement("columns");
                // Each column element maps a fixed logical name to the column set on the
                // application; zip takes its value from PLZColumn.
                _columns.Add(new XElement("column", new XAttribute("name", "id"), GeoCoderApplication.Current.IDColumn));
                _columns.Add(new XElement("column", new XAttribute("name", "street"), GeoCoderApplication.Current.StreetColumn));
                _columns.Add(new XElement("column", new XAttribute("name", "zip"), GeoCoderApplication.Current.PLZColumn));
                _columns.Add(new XElement("column", new XAttribute("name", "city"), GeoCoderApplication.Current.CityColumn));

                _config.Add(_columns);


                _configDocument.Add(_config);

                // The file is always named config.zenlevex inside ConfigPath, so an existing
                // file there is overwritten on each save.
                XmlTextWriter _xml = new XmlTextWriter(ConfigPath + "\\config.zenlevex", System.Text.Encoding.UTF8);
                try
                {

                    _configDocument.WriteTo(_xml);
                }
                catch (Exception ex)
                {
                    TraceHelper.TraceError(ex, true);
                }
                finally
                {
                    // Runs even when WriteTo fails, so the file handle is released, though a
                    // partly written file may remain.
                    _xml.Flush();
                    _xml.Close();
                }
            }
            catch (Exception ex)
            {
                TraceHelper.TraceError(ex, true);
            }
        }

        #endregion Methods 
    }
}
