namespace ZenleVex.Properties
{
    /// <summary>
    /// Written by hand in the form of the resx generator's class: one property per image of
    /// Properties/Resources.resx (blank placeholder images).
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
                    resourceMan = new System.Resources.ResourceManager("ZenleVex.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Globalization.CultureInfo Culture { get; set; }

        internal static System.Drawing.Bitmap LT
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("LT", Culture); }
        }

        internal static System.Drawing.Bitmap Page10_CaptionImage
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Page10_CaptionImage", Culture); }
        }

        internal static System.Drawing.Bitmap Page10_ExportFailed
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Page10_ExportFailed", Culture); }
        }

        internal static System.Drawing.Bitmap Page10_ExportSuccess
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Page10_ExportSuccess", Culture); }
        }

        internal static System.Drawing.Bitmap Page10_Exporting
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Page10_Exporting", Culture); }
        }

        internal static System.Drawing.Bitmap Page1_CaptionImage
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Page1_CaptionImage", Culture); }
        }

        internal static System.Drawing.Bitmap Page3_CaptionImage
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Page3_CaptionImage", Culture); }
        }

        internal static System.Drawing.Bitmap Page4_CaptionImage
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Page4_CaptionImage", Culture); }
        }

        internal static System.Drawing.Bitmap Page7_CaptionImage
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Page7_CaptionImage", Culture); }
        }

        internal static System.Drawing.Bitmap Page8_CaptionImage
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("Page8_CaptionImage", Culture); }
        }

        internal static System.Drawing.Bitmap PropertyPage_DataSource
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("PropertyPage_DataSource", Culture); }
        }

        internal static System.Drawing.Bitmap PropertyPage_Table
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("PropertyPage_Table", Culture); }
        }

        internal static System.Drawing.Bitmap fileOpen
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("fileOpen", Culture); }
        }

        internal static System.Drawing.Bitmap fileSave
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("fileSave", Culture); }
        }

        internal static System.Drawing.Bitmap frmInfo
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("frmInfo", Culture); }
        }

        internal static System.Drawing.Bitmap frmMain_Header
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("frmMain_Header", Culture); }
        }

        internal static System.Drawing.Bitmap frmMain_Info
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("frmMain_Info", Culture); }
        }

        internal static System.Drawing.Bitmap frmMain_Options
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("frmMain_Options", Culture); }
        }

        internal static System.Drawing.Bitmap frmMain_SaveConflict
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("frmMain_SaveConflict", Culture); }
        }
    }
}
