/*
 * About dialog. On load it builds the info text from the entry executable's file version data, its
 * write time, the application settings and the license holder. Its buttons open the log file in
 * Notepad, open the bundled PDF, check for a service pack, or show the proxy dialog. The privacy
 * link opens the address stored on it during load.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BriveVik.GeoCoder.Engine;
using BriveVik.Common.Logging;
using BriveVik.GeoCoder.Common.Helper;

namespace ZenleVex
{
    public partial class frmInfo : Form
    {
        public frmInfo()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Returns null when there is no entry assembly. Load passes the value on unchecked.
        /// </summary>
        public static string ExecutablePath
        {
            get
            {
                Assembly assembly = Assembly.GetEntryAssembly();
                if (assembly == null)
                {
                    return null;
                }
                return assembly.Location;
            }
        }

        private void btnLogFile_Click(object sender, EventArgs e)
        {
            try
            {
                string logFileName = GeoCoderApplication.Current.LogFile.Filename;
                // Flushing first makes Notepad see entries that are still buffered.
                GeoCoderApplication.Current.LogFile.Flush();
                // Notepad is started by full path from the system directory, with the log file
                // name as its argument.
                Process.Start(Path.Combine(Environment.SystemDirectory, "notepad.exe"), logFileName);
            }
            catch (Exception ex)
            {
                TraceHelper.DisplayError(this, ex, "Fehler beim Öffnen der Log-Datei.", true);
            }
        }

        private void frmInfo_Load(object sender, EventArgs e)
        {
            // The executable's last write time stands in for the build date in the version line.
            DateTime lastWriteTime = File.GetLastWriteTime(ExecutablePath);
            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(ExecutablePath);
            // The year appended is the current year, not the build year.
            string copyright = Properties.Settings.Default.copyright + " " + DateTime.Now.Year;
            // Parses the FileVersion string. For example, "3.2.5.1234" gives ToString(2) "3.2",
            // Build 5, and the version line "Title\n\n3.2 SP 5 (3.2.5.1234, date)".
            Version ver = new Version(FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location).FileVersion.ToString());
            string title = fvi.ProductName;
            string license = string.Format("Lizenziert für: {0}",GeoCoderApplication.Current.License.CustomerName);
            // A null or empty customer name replaces the "licensed for" text.
            if (string.IsNullOrEmpty(GeoCoderApplication.Current.License.CustomerName))
                license = "- Nicht lizenziert -";
            // Stored on the first link of the label. LinkClicked reads it back.
            this.lblPrivacy.Links[0].LinkData = "https://www.geocoder-info.example/dse/DSE_ZenleVex.html";
            string version = string.Format("{0}\n\n{1} SP {2} ({3}, {4})",
                title, ver.ToString(2), ver.Build, ver.ToString(), lastWriteTime.ToShortDateString());
            // Four blocks separated by blank lines replace the placeholder text set in the
            // designer.
            string infoText = String.Format("{0}\n\n{1}\n\n{2}\n\n{3}", 
                                             version, license, copyright, Properties.Settings.Default.LT);                
            lblTitle.Text = infoText;
            // Enabled only when the PDF exists under the startup folder. The Click handler uses
            // the same path.
            btnDocumentation.Enabled = File.Exists(System.Windows.Forms.Application.StartupPath + "\\Help\\Dokumentation.pdf");
        }

        private void btnDocumentation_Click(object sender, EventArgs e)
        {
            using (Process pdf = new Process())
            {
                // Disposing the Process object only releases its handle; the started viewer keeps
                // running.
                pdf.StartInfo = new ProcessStartInfo(System.Windows.Forms.Application.StartupPath + "\\Help\\Dokumentation.pdf");
                pdf.Start();
            }
        }

        private void btnCheckForUpdates_Click(object sender, EventArgs e)
        {
            // Check must run first, because HasUpdate, NewServicePack and DownloadUrl are read
            // after it.
            GeoCoderApplication.Current.Version.Check();
            if (GeoCoderApplication.Current.Version.HasUpdate)
            {
                const string msg = "Ein neues Servicepack ({0}) ist verfügbar.\n" +
                                   "Wollen Sie das aktuelle Servicepack herunterladen?";
                var message = String.Format(msg, GeoCoderApplication.Current.Version.NewServicePack);
                if (MessageBox.Show(this, message, "Neues Servicepack verfügbar",
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes)
                {
                    using (var ps = new Process())
                    {
                        // The download address itself is the start target, so the system decides
                        // what opens it.
                        ps.StartInfo.FileName = GeoCoderApplication.Current.Version.DownloadUrl;
                        ps.Start();
                    }
                }
            }
            else
            {
                const string msg = "Keine neue Version verfügbar.\n" +
                                   "Ihre Version ist auf dem aktuellstem Stand.";
                const string cap = "Keine neue Version";
                MessageBox.Show(this, msg, cap, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            using (frmProxyCredentials proxyDialog = new frmProxyCredentials())
            {
                // The currently active form owns the dialog. The using block disposes it after it
                // closes.
                proxyDialog.ShowDialog(Form.ActiveForm);
            }
        }

        private void lblPrivacy_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The "as" cast yields null if the link data is not a string.
            Process.Start(e.Link.LinkData as string);
        }

    }
}
