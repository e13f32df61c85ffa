namespace ZenleVex
{
    partial class frmInfo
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

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pbInfo = new System.Windows.Forms.PictureBox();
            this.btnClose = new System.Windows.Forms.Button();
            this.btnLogFile = new System.Windows.Forms.Button();
            this.lblTitle = new System.Windows.Forms.Label();
            this.btnDocumentation = new System.Windows.Forms.Button();
            this.tt = new System.Windows.Forms.ToolTip(this.components);
            this.btnCheckForUpdates = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.lblPrivacy = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.pbInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // pbInfo
            // 
            this.pbInfo.Image = global::ZenleVex.Properties.Resources.frmInfo;
            this.pbInfo.Location = new System.Drawing.Point(0, 0);
            this.pbInfo.Name = "pbInfo";
            this.pbInfo.Size = new System.Drawing.Size(480, 350);
            this.pbInfo.TabIndex = 0;
            this.pbInfo.TabStop = false;
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(392, 359);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "Schließen";
            this.tt.SetToolTip(this.btnClose, "Schließen");
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // btnLogFile
            // 
            this.btnLogFile.Location = new System.Drawing.Point(12, 359);
            this.btnLogFile.Name = "btnLogFile";
            this.btnLogFile.Size = new System.Drawing.Size(75, 23);
            this.btnLogFile.TabIndex = 1;
            this.btnLogFile.Text = "Log-Datei...";
            this.tt.SetToolTip(this.btnLogFile, "Log-Datei öffnen");
            this.btnLogFile.UseVisualStyleBackColor = true;
            this.btnLogFile.Click += new System.EventHandler(this.btnLogFile_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = System.Drawing.Color.White;
            this.lblTitle.Location = new System.Drawing.Point(186, 126);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(281, 170);
            this.lblTitle.TabIndex = 2;
            this.lblTitle.Text = "[Title]\r\n\r\n[DEMO]\r\n\r\n[Version]\r\n\r\n[License]\r\n\r\n[Copyright]";
            // 
            // btnDocumentation
            // 
            this.btnDocumentation.Location = new System.Drawing.Point(93, 359);
            this.btnDocumentation.Name = "btnDocumentation";
            this.btnDocumentation.Size = new System.Drawing.Size(102, 23);
            this.btnDocumentation.TabIndex = 1;
            this.btnDocumentation.Text = "Dokumentation...";
            this.tt.SetToolTip(this.btnDocumentation, "Dokumentation öffnen");
            this.btnDocumentation.UseVisualStyleBackColor = true;
            this.btnDocumentation.Click += new System.EventHandler(this.btnDocumentation_Click);
            // 
            // btnCheckForUpdates
            // 
            this.btnCheckForUpdates.Location = new System.Drawing.Point(201, 359);
            this.btnCheckForUpdates.Name = "btnCheckForUpdates";
            this.btnCheckForUpdates.Size = new System.Drawing.Size(67, 23);
            this.btnCheckForUpdates.TabIndex = 3;
            this.btnCheckForUpdates.Text = "Updates";
            this.btnCheckForUpdates.UseVisualStyleBackColor = true;
            this.btnCheckForUpdates.Click += new System.EventHandler(this.btnCheckForUpdates_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(274, 359);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 4;
            this.button1.Text = "Proxy";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // lblPrivacy
            // 
            this.lblPrivacy.AutoSize = true;
            this.lblPrivacy.BackColor = System.Drawing.Color.White;
            this.lblPrivacy.Location = new System.Drawing.Point(189, 300);
            this.lblPrivacy.Name = "lblPrivacy";
            this.lblPrivacy.Size = new System.Drawing.Size(111, 13);
            this.lblPrivacy.TabIndex = 5;
            this.lblPrivacy.TabStop = true;
            this.lblPrivacy.Text = "Datenschutzerklärung";
            this.lblPrivacy.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lblPrivacy_LinkClicked);
            // 
            // frmInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(479, 394);
            this.Controls.Add(this.lblPrivacy);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btnCheckForUpdates);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnDocumentation);
            this.Controls.Add(this.btnLogFile);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.pbInfo);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmInfo";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Über ZenleVex";
            this.Load += new System.EventHandler(this.frmInfo_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pbInfo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.PictureBox pbInfo;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.Button btnLogFile;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Button btnDocumentation;
        private System.Windows.Forms.ToolTip tt;
        private System.Windows.Forms.Button btnCheckForUpdates;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.LinkLabel lblPrivacy;
    }
}
