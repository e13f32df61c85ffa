namespace BriveVik.Data.Properties
{
    /// <summary>
    /// Written by hand in the form of the resx generator's class: one property per image of
    /// Properties/Resources.resx (blank placeholder icons of the import providers).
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
                    resourceMan = new System.Resources.ResourceManager("BriveVik.Data.Properties.Resources", typeof(Resources).Assembly);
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

        internal static System.Drawing.Bitmap Text
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Text"); }
        }

        internal static System.Drawing.Bitmap ODBC
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ODBC"); }
        }

        internal static System.Drawing.Bitmap SQLServer
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("SQLServer"); }
        }

        internal static System.Drawing.Bitmap Clipboard
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Clipboard"); }
        }
    }
}
