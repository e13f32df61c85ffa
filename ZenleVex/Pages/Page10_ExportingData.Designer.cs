namespace ZenleVex.Pages
{
    partial class Page10_ExportingData
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Page10_ExportingData));
            this.pbExportingGif = new System.Windows.Forms.PictureBox();
            this.lblExport2 = new System.Windows.Forms.Label();
            this.lblExport1 = new System.Windows.Forms.Label();
            this.btnOpenExport = new System.Windows.Forms.Button();
            this.tt = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pbExportingGif)).BeginInit();
            this.SuspendLayout();
            // 
            // pbExportingGif
            // 
            this.pbExportingGif.Dock = System.Windows.Forms.DockStyle.Top;
            this.pbExportingGif.Image = global::ZenleVex.Properties.Resources.Page10_Exporting;
            this.pbExportingGif.Location = new System.Drawing.Point(0, 0);
            this.pbExportingGif.Margin = new System.Windows.Forms.Padding(3, 3, 3, 60);
            this.pbExportingGif.Name = "pbExportingGif";
            this.pbExportingGif.Padding = new System.Windows.Forms.Padding(0, 30, 0, 0);
            this.pbExportingGif.Size = new System.Drawing.Size(514, 160);
            this.pbExportingGif.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbExportingGif.TabIndex = 1;
            this.pbExportingGif.TabStop = false;
            // 
            // lblExport2
            // 
            this.lblExport2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblExport2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblExport2.Location = new System.Drawing.Point(3, 204);
            this.lblExport2.Name = "lblExport2";
            this.lblExport2.Size = new System.Drawing.Size(505, 20);
            this.lblExport2.TabIndex = 3;
            this.lblExport2.Text = "Daten werden exportiert...";
            this.lblExport2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblExport1
            // 
            this.lblExport1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblExport1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblExport1.Location = new System.Drawing.Point(5, 166);
            this.lblExport1.Name = "lblExport1";
            this.lblExport1.Padding = new System.Windows.Forms.Padding(0, 15, 0, 0);
            this.lblExport1.Size = new System.Drawing.Size(503, 38);
            this.lblExport1.TabIndex = 2;
            this.lblExport1.Text = "Bitte warten...";
            this.lblExport1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnOpenExport
            // 
            this.btnOpenExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOpenExport.Enabled = false;
            this.btnOpenExport.Image = ((System.Drawing.Image)(resources.GetObject("btnOpenExport.Image")));
            this.btnOpenExport.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnOpenExport.Location = new System.Drawing.Point(432, 245);
            this.btnOpenExport.Name = "btnOpenExport";
            this.btnOpenExport.Padding = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.btnOpenExport.Size = new System.Drawing.Size(76, 26);
            this.btnOpenExport.TabIndex = 4;
            this.btnOpenExport.Text = "Öffnen";
            this.btnOpenExport.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.tt.SetToolTip(this.btnOpenExport, "Datei öffnen...");
            this.btnOpenExport.UseVisualStyleBackColor = true;
            this.btnOpenExport.Click += new System.EventHandler(this.btnOpenExport_Click);
            // 
            // Page10_ExportingData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Caption = "Geocodierungsergebnisse exportieren";
            this.Controls.Add(this.btnOpenExport);
            this.Controls.Add(this.lblExport2);
            this.Controls.Add(this.lblExport1);
            this.Controls.Add(this.pbExportingGif);
            this.Description = "Die Geocodierungsergebnisse werden exportiert. Bitte warten Sie, bis der Export abgeschlossen ist.";
            this.Name = "Page10_ExportingData";
            this.Size = new System.Drawing.Size(514, 279);
            this.PageActivating += new System.EventHandler(this.Page10_ExportingData_PageActivating);
            this.PageDeactivating += new System.EventHandler(this.Page10_ExportingData_PageDeactivating);
            this.BackPressed += new System.ComponentModel.CancelEventHandler(this.Page10_ExportingData_BackPressed);
            this.CancelPressed += new System.ComponentModel.CancelEventHandler(this.Page10_ExportingData_CancelPressed);
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.Page10_ExportingData_FinishPressed);
            this.Load += new System.EventHandler(this.Page10_ExportingData_Load);
            this.Resize += new System.EventHandler(this.Page10_ExportingData_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.pbExportingGif)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox pbExportingGif;
        private System.Windows.Forms.Label lblExport2;
        private System.Windows.Forms.Label lblExport1;
        private System.Windows.Forms.Button btnOpenExport;
        private System.Windows.Forms.ToolTip tt;
    }
}
