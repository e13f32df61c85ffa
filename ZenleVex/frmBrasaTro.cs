/*
 * Shows the current dump and auto-update settings and writes every change straight back when a
 * control changes, with no separate save step. The dump checkbox and button act on the debug
 * object of the shared application instance. The auto-update checkbox reads and writes one
 * registry value.
 */
using System;
using System.Windows.Forms;
using BriveVik.GeoCoder.Engine;
using BriveVik.Common.Logging;
using BriveVik.Common.Registry;

namespace ZenleVex
{
    public partial class frmBrasaTro : Form
    {
        public frmBrasaTro()
        {
            InitializeComponent();
        }

        private void frmBrasaTro_Load(object sender, EventArgs e)
        {
            txtDumpPath.Text = GeoCoderApplication.Current.Debug.FilePath;
            // Setting Checked here raises CheckedChanged when the stored state is on. The handler
            // then writes the same value back and logs it.
            chkDumpCreate.Checked = GeoCoderApplication.Current.Debug.IsEnabled;
            // -1 is the fallback when the value is absent. Only exactly 1 checks the box, so a
            // missing value, 0 or any other number all show unchecked.
            int autoUpdate = Registry.ReadValue("UpdateService", "AutoUpdate", -1);
            chkAutoUpdate.Checked = autoUpdate == 1;
            TraceHelper.TraceInformation("Info: Formular BrasaTro geladen...");
        }

        private void chkDumpCreate_CheckedChanged(object sender, EventArgs e)
        {
            // This takes effect at once on the shared debug object, which matches the warning
            // label on the form.
            GeoCoderApplication.Current.Debug.IsEnabled = chkDumpCreate.Checked;
            TraceHelper.TraceInformation("Info: Erstellung der GeoCoder-Dump Dateien " 
                + (GeoCoderApplication.Current.Debug.IsEnabled ? "EIN" : "AUS"));
        }

        private void btnDumpCreate_Click(object sender, EventArgs e)
        {
            try
            {
                GeoCoderApplication.Current.Debug.CreateDump();
            }
            catch (Exception ex)
            {
                // Errors from creating the dump are shown to the user rather than thrown, so the
                // dialog stays open.
                TraceHelper.DisplayError(this.Parent, ex, true);
            }
        }

        private void chkAutoUpdate_CheckedChanged(object sender, EventArgs e)
        {
            // Only 0 or 1 is stored, which matches the "== 1" test in Load.
            int value = chkAutoUpdate.Checked ? 1 : 0;
            Registry.WriteValue("UpdateService", "AutoUpdate", value);
        }

    }
}
