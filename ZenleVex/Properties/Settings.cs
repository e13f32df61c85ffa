namespace ZenleVex.Properties
{
    /// <summary>
    /// Settings of the program shown in the about box (written by hand in the form of the
    /// settings designer's class).
    /// </summary>
    internal sealed partial class Settings : System.Configuration.ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [System.Configuration.ApplicationScopedSetting()]
        [System.Configuration.DefaultSettingValue("Copyright © BriveVik")]
        public string copyright
        {
            get { return (string)this["copyright"]; }
        }

        [System.Configuration.ApplicationScopedSetting()]
        [System.Configuration.DefaultSettingValue("ZenleVex geocodiert Adresslisten über den Geocodierungsdienst.")]
        public string LT
        {
            get { return (string)this["LT"]; }
        }
    }
}
