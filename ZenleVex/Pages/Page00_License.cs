/*
 * Asks for the licence key and activates it before the wizard may go on. On activation the page
 * sets the wizard's caption image and puts the focus in the key box. On Next the trimmed key goes
 * to the application's licence object, and a successful activation is logged with the customer
 * name. Only InvalidLicenseException is caught here: it is logged, the user is told, and the Next
 * step is cancelled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.GeoCoder.Common.Exceptions;
using BriveVik.GeoCoder.Engine;

namespace ZenleVex.Pages
{
    /// <summary>
    /// Asks for the licence key; frmMain adds this page only while the program is not licensed.
    /// </summary>
    public class Page00_License : WizardPage
    {
        private Label lblInfo;
        private Label lblKey;
        private TextBox txtLicenseKey;

        public Page00_License()
        {
            InitializeComponent();
        }

        private void Page00_License_PageActivating(object sender, EventArgs e)
        {
            ParentWizard.CaptionImage = Properties.Resources.frmInfo;
            // Focusing the box lets the user type or paste the key at once.
            txtLicenseKey.Focus();
        }

        /// <summary>
        /// The key is checked and stored by GeoCoderLincenseInfo; a wrong key keeps the page open.
        /// </summary>
        private void Page00_License_NextPressed(object sender, CancelEventArgs e)
        {
            try
            {
                // Trim drops spaces and line breaks that come with a pasted key. If this call
                // throws, the log line below is not reached.
                GeoCoderApplication.Current.License.ActivateLicense(txtLicenseKey.Text.Trim());
                TraceHelper.TraceInformation("Info: Lizenz aktiviert für " + GeoCoderApplication.Current.License.CustomerName);
            }
            catch (InvalidLicenseException ex)
            {
                TraceHelper.TraceError("Fehler: Ungültiger Lizenzschlüssel", ex);
                MessageBox.Show(this, "Der eingegebene Lizenzschlüssel ist ungültig.\nBitte überprüfen Sie Ihre Eingabe.", "Ungültige Lizenz", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // Cancelling the Next step keeps the wizard on this page, so the user can correct
                // the key and try again.
                e.Cancel = true;
            }
        }

        private void InitializeComponent()
        {
            this.lblInfo = new Label();
            this.lblKey = new Label();
            this.txtLicenseKey = new TextBox();
            this.SuspendLayout();
            // 
            // lblInfo
            // 
            this.lblInfo.Location = new System.Drawing.Point(20, 20);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(560, 45);
            this.lblInfo.Text = "ZenleVex ist auf diesem Rechner noch nicht lizenziert.\nBitte geben Sie den Lizenzschlüssel ein, den Sie mit dem Produkt erhalten haben.";
            // 
            // lblKey
            // 
            this.lblKey.AutoSize = true;
            this.lblKey.Location = new System.Drawing.Point(20, 83);
            this.lblKey.Name = "lblKey";
            this.lblKey.Text = "Lizenzschlüssel:";
            // 
            // txtLicenseKey
            // 
            this.txtLicenseKey.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtLicenseKey.Location = new System.Drawing.Point(130, 80);
            this.txtLicenseKey.Name = "txtLicenseKey";
            this.txtLicenseKey.Size = new System.Drawing.Size(450, 20);
            this.txtLicenseKey.TabIndex = 0;
            // 
            // Page00_License
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Caption = "Lizenzierung";
            this.Description = "Aktivieren Sie ZenleVex mit Ihrem Lizenzschlüssel.";
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.lblKey);
            this.Controls.Add(this.txtLicenseKey);
            this.Name = "Page00_License";
            this.ShowFinish = false;
            this.Size = new System.Drawing.Size(611, 350);
            this.PageActivating += new EventHandler(this.Page00_License_PageActivating);
            this.NextPressed += new CancelEventHandler(this.Page00_License_NextPressed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
