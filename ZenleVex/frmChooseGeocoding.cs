/*
 * Start screen that picks the geocoding mode. Only forward geocoding leads anywhere: it sets the
 * mode flag, hides this form, runs the wizard modally, then closes.
 */
using System;
using System.Windows.Forms;
using BriveVik.GeoCoder.Engine;
using BriveVik.Common.Logging;

namespace ZenleVex
{
    public partial class frmChooseGeocoding : Form
    {
        public frmChooseGeocoding()
        {
            InitializeComponent();
        }

        private void btnGeocoding_Click(object sender, EventArgs e)
        {
            // The flag is set on the shared application object before the wizard is created.
            GeoCoderApplication.Current.IsReverseGeocoding = false;
            // The form is hidden first so only the wizard shows. ShowDialog blocks until the
            // wizard closes.
            this.Hide();
            var wizard = new frmMain();
            wizard.ShowDialog();
            // The program ends when the wizard closes.
            this.Close();
        }

        private void btnReverseGeocoding_Click(object sender, EventArgs e)
        {
            MessageBox.Show("Wird zur Zeit nicht unterstützt!");
        }
    }
}
