namespace BriveVik.DataWriter.Properties
{
    /// <summary>
    /// Written by hand in the form of the resx generator's class: one property per entry of
    /// Properties/Resources.resx (blank placeholder icons, the Access connection-string formats).
    /// </summary>
    internal class Resources
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("BriveVik.DataWriter.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap Access
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Access"); }
        }

        internal static System.Drawing.Bitmap Excel
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Excel"); }
        }

        internal static System.Drawing.Bitmap Clipboard
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Clipboard"); }
        }

        internal static System.Drawing.Bitmap Text
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Text"); }
        }

        internal static System.Drawing.Bitmap SQLServer
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("SQLServer"); }
        }

        internal static string AccessDataProviderDefaultConnectionString
        {
            get { return ResourceManager.GetString("AccessDataProviderDefaultConnectionString"); }
        }

        internal static string Access12DataProviderDefaultConnectionString
        {
            get { return ResourceManager.GetString("Access12DataProviderDefaultConnectionString"); }
        }
    }
}
