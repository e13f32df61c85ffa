using System;
using System.Windows.Forms;

namespace ZenleVex
{
    static class Program
    {
        /// <summary>
        /// Starts with the choice of the geocoding kind; the chooser opens the wizard.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new frmChooseGeocoding());
        }
    }
}
