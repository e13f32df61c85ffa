/*
 * Gives typed access to the assembly's settings through one synchronized shared instance, Default.
 * Each property reads the ApplicationSettingsBase indexer under its own name, and the
 * DefaultSettingValue attribute supplies the value when the configuration holds none.
 * Application-scoped entries are read-only here, while the two user-scoped service addresses also
 * have setters that store into the indexer.
 */
namespace BriveVik.GeoCoder.Common.Properties
{
    /// <summary>
    /// Settings of the GeoCoder.Common assembly (written by hand in the form the settings designer
    /// generates). The two service URLs are user-scoped so they can be changed at run time.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so its indexer can be used from several threads; the
        /// single instance is created when the class is first used.
        /// </summary>
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default
        {
            get
            {
                return defaultInstance;
            }
        }

        /// <summary>
        /// Application-scoped settings have no setter; their values come from the application
        /// configuration or from the attribute default.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Countries.xml")]
        public string CountryDefinitions
        {
            get
            {
                // The indexer returns object, so each getter casts the stored value to string.
                return ((string)(this["CountryDefinitions"]));
            }
        }

        /// <summary>
        /// The suffixes of the six collection setting names match the FileList keys of the text
        /// export (Finished, Ambiguous, Unfinished, Dropped, Statistic, NotProcessed).
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Erfolgreich geocodiert")]
        public string collectionFinished
        {
            get
            {
                return ((string)(this["collectionFinished"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Mehrdeutig")]
        public string collectionAmbiguous
        {
            get
            {
                return ((string)(this["collectionAmbiguous"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Nicht erfolgreich")]
        public string collectionUnfinished
        {
            get
            {
                return ((string)(this["collectionUnfinished"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Verworfen")]
        public string collectionDropped
        {
            get
            {
                return ((string)(this["collectionDropped"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Statistik")]
        public string collectionStatistic
        {
            get
            {
                return ((string)(this["collectionStatistic"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Nicht verarbeitet")]
        public string collectionNotProcessed
        {
            get
            {
                return ((string)(this["collectionNotProcessed"]));
            }
        }

        // Map link formats: {0} = latitude, {1} = longitude (OSM: {2}/{3} for the marker).
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.bing.com/maps/?v=2&q={0}%09{1}")]
        public string exportLinkBing
        {
            get
            {
                return ((string)(this["exportLinkBing"]));
            }
        }

        /// <summary>
        /// Like the previous format, this one separates the two coordinates with %09, the
        /// percent-encoded tab.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://maps.google.de/maps?q={0}%09{1}")]
        public string exportLinkGoogle
        {
            get
            {
                return ((string)(this["exportLinkGoogle"]));
            }
        }

        /// <summary>
        /// This format has four placeholders, so string.Format must get four arguments; passing
        /// only latitude and longitude throws a FormatException.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.openstreetmap.org/?lat={0}&lon={1}&mlat={2}&mlon={3}&zoom=15")]
        public string exportLinkOSM
        {
            get
            {
                return ((string)(this["exportLinkOSM"]));
            }
        }

        /// <summary>
        /// Base address of the geocoding web service (HERE client).
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8731/")]
        public string WebServiceUrl
        {
            get
            {
                return ((string)(this["WebServiceUrl"]));
            }
            // A value set here lasts for the running process unless Save is called on the
            // instance, which writes user-scoped values to the user's configuration.
            set
            {
                this["WebServiceUrl"] = value;
            }
        }

        /// <summary>
        /// Address of the update information (update check of the engine).
        /// </summary>
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://localhost:8731/update")]
        public string UpdateServiceUrl
        {
            get
            {
                return ((string)(this["UpdateServiceUrl"]));
            }
            set
            {
                this["UpdateServiceUrl"] = value;
            }
        }
    }
}
