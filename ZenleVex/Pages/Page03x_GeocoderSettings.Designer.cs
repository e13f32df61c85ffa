namespace ZenleVex.Pages
{
    partial class Page03x_GeocoderSettings
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Die verwendeten Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Page03x_GeocoderSettings));
            this.geocoderWizard = new BriveVik.GeoCoder.Common.Controls.GeoCoderConfiguration.GeoCoderConfigurationWizard();
            this.tt = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // geocoderWizard
            // 
            this.geocoderWizard.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this.geocoderWizard.AutoScroll = true;
            this.geocoderWizard.Location = new System.Drawing.Point(12, 13);
            this.geocoderWizard.Name = "geocoderWizard";
            this.geocoderWizard.Size = new System.Drawing.Size(585, 321);
            this.geocoderWizard.TabIndex = 0;
            this.tt.SetToolTip(this.geocoderWizard, "Konfigurieren Sie den Geocodierungsablauf.\r\n\r\nBeachten Sie hierbei, dass Datenanrei" +
                    "cherer erst nach einem Geocoder augelistet werden müssen.");
            // 
            // Page03x_GeocoderSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Caption = "Geocodierungsablauf";
            this.CaptionImage = ((System.Drawing.Image)(resources.GetObject("$this.CaptionImage")));
            this.Controls.Add(this.geocoderWizard);
            this.Description = "Konfigurieren Sie den Geocodierungsablauf";
            this.Name = "Page03x_GeocoderSettings";
            this.ShowFinish = false;
            this.Size = new System.Drawing.Size(611, 350);
            this.PageActivating += new System.EventHandler(this.Page03x_GeocoderSettings_PageActivating);
            this.NextPressed += new System.ComponentModel.CancelEventHandler(this.Page03x_GeocoderSettings_NextPressed);
            this.ResumeLayout(false);

        }

        #endregion

        private BriveVik.GeoCoder.Common.Controls.GeoCoderConfiguration.GeoCoderConfigurationWizard geocoderWizard;
        private System.Windows.Forms.ToolTip tt;
    }
}
