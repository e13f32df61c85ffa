namespace BriveVik.GeoCoder.GeoProvider.Here.Properties
{
    /// <summary>
    /// Resources of the HERE provider (Properties/Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("BriveVik.GeoCoder.GeoProvider.Here.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap here
        {
            get
            {
                return (global::System.Drawing.Bitmap)ResourceManager.GetObject("here");
            }
        }
    }
}
