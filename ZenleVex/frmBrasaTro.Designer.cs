namespace ZenleVex
{
    partial class frmBrasaTro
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmBrasaTro));
            this.label1 = new System.Windows.Forms.Label();
            this.pageDebug = new System.Windows.Forms.TabPage();
            this.gbDump = new System.Windows.Forms.GroupBox();
            this.btnDumpCreate = new System.Windows.Forms.Button();
            this.btnDumpChoosePath = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.txtDumpPath = new System.Windows.Forms.TextBox();
            this.chkDumpCreate = new System.Windows.Forms.CheckBox();
            this.tabSettings = new System.Windows.Forms.TabControl();
            this.pageUpdate = new System.Windows.Forms.TabPage();
            this.chkAutoUpdate = new System.Windows.Forms.CheckBox();
            this.pageDebug.SuspendLayout();
            this.gbDump.SuspendLayout();
            this.tabSettings.SuspendLayout();
            this.pageUpdate.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(492, 37);
            this.label1.TabIndex = 0;
            this.label1.Text = "Diese Einstellungen stehen nur für LT interne Zwecke zu Verfügung!!\r\nÄnderungen werden sofort wirksam!!";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pageDebug
            // 
            this.pageDebug.Controls.Add(this.gbDump);
            this.pageDebug.Location = new System.Drawing.Point(4, 22);
            this.pageDebug.Name = "pageDebug";
            this.pageDebug.Padding = new System.Windows.Forms.Padding(3);
            this.pageDebug.Size = new System.Drawing.Size(484, 313);
            this.pageDebug.TabIndex = 1;
            this.pageDebug.Text = "Debug";
            this.pageDebug.UseVisualStyleBackColor = true;
            // 
            // gbDump
            // 
            this.gbDump.Controls.Add(this.btnDumpCreate);
            this.gbDump.Controls.Add(this.btnDumpChoosePath);
            this.gbDump.Controls.Add(this.label2);
            this.gbDump.Controls.Add(this.txtDumpPath);
            this.gbDump.Controls.Add(this.chkDumpCreate);
            this.gbDump.Location = new System.Drawing.Point(6, 6);
            this.gbDump.Name = "gbDump";
            this.gbDump.Size = new System.Drawing.Size(472, 154);
            this.gbDump.TabIndex = 0;
            this.gbDump.TabStop = false;
            this.gbDump.Text = "Dump Datei:";
            // 
            // btnDumpCreate
            // 
            this.btnDumpCreate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDumpCreate.Location = new System.Drawing.Point(31, 119);
            this.btnDumpCreate.Name = "btnDumpCreate";
            this.btnDumpCreate.Size = new System.Drawing.Size(424, 23);
            this.btnDumpCreate.TabIndex = 3;
            this.btnDumpCreate.Text = "Dump Datei jetzt erstellen";
            this.btnDumpCreate.UseVisualStyleBackColor = true;
            this.btnDumpCreate.Click += new System.EventHandler(this.btnDumpCreate_Click);
            // 
            // btnDumpChoosePath
            // 
            this.btnDumpChoosePath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDumpChoosePath.Enabled = false;
            this.btnDumpChoosePath.Location = new System.Drawing.Point(420, 72);
            this.btnDumpChoosePath.Name = "btnDumpChoosePath";
            this.btnDumpChoosePath.Size = new System.Drawing.Size(35, 23);
            this.btnDumpChoosePath.TabIndex = 1;
            this.btnDumpChoosePath.Text = "...";
            this.btnDumpChoosePath.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(28, 58);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(73, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Speicherpfad:";
            // 
            // txtDumpPath
            // 
            this.txtDumpPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDumpPath.Location = new System.Drawing.Point(31, 74);
            this.txtDumpPath.Name = "txtDumpPath";
            this.txtDumpPath.ReadOnly = true;
            this.txtDumpPath.Size = new System.Drawing.Size(383, 20);
            this.txtDumpPath.TabIndex = 1;
            // 
            // chkDumpCreate
            // 
            this.chkDumpCreate.AutoSize = true;
            this.chkDumpCreate.Location = new System.Drawing.Point(31, 27);
            this.chkDumpCreate.Name = "chkDumpCreate";
            this.chkDumpCreate.Size = new System.Drawing.Size(244, 17);
            this.chkDumpCreate.TabIndex = 0;
            this.chkDumpCreate.Text = "Dump Datei bei unerwarteten Fehlern erstellen";
            this.chkDumpCreate.UseVisualStyleBackColor = true;
            this.chkDumpCreate.CheckedChanged += new System.EventHandler(this.chkDumpCreate_CheckedChanged);
            // 
            // tabSettings
            // 
            this.tabSettings.Controls.Add(this.pageDebug);
            this.tabSettings.Controls.Add(this.pageUpdate);
            this.tabSettings.Location = new System.Drawing.Point(12, 47);
            this.tabSettings.Name = "tabSettings";
            this.tabSettings.SelectedIndex = 0;
            this.tabSettings.Size = new System.Drawing.Size(492, 339);
            this.tabSettings.TabIndex = 1;
            // 
            // pageUpdate
            // 
            this.pageUpdate.Controls.Add(this.chkAutoUpdate);
            this.pageUpdate.Location = new System.Drawing.Point(4, 22);
            this.pageUpdate.Name = "pageUpdate";
            this.pageUpdate.Padding = new System.Windows.Forms.Padding(3);
            this.pageUpdate.Size = new System.Drawing.Size(484, 313);
            this.pageUpdate.TabIndex = 2;
            this.pageUpdate.Text = "Updates";
            this.pageUpdate.UseVisualStyleBackColor = true;
            // 
            // chkAutoUpdate
            // 
            this.chkAutoUpdate.AutoSize = true;
            this.chkAutoUpdate.Location = new System.Drawing.Point(31, 25);
            this.chkAutoUpdate.Name = "chkAutoUpdate";
            this.chkAutoUpdate.Size = new System.Drawing.Size(287, 17);
            this.chkAutoUpdate.TabIndex = 0;
            this.chkAutoUpdate.Text = "Beim Programmstart automatisch nach Updates suchen";
            this.chkAutoUpdate.UseVisualStyleBackColor = true;
            this.chkAutoUpdate.CheckedChanged += new System.EventHandler(this.chkAutoUpdate_CheckedChanged);
            // 
            // frmBrasaTro
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(515, 394);
            this.Controls.Add(this.tabSettings);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmBrasaTro";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "ZenleVex -- LT Interne Einstellungen";
            this.Load += new System.EventHandler(this.frmBrasaTro_Load);
            this.pageDebug.ResumeLayout(false);
            this.gbDump.ResumeLayout(false);
            this.gbDump.PerformLayout();
            this.tabSettings.ResumeLayout(false);
            this.pageUpdate.ResumeLayout(false);
            this.pageUpdate.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabPage pageDebug;
        private System.Windows.Forms.GroupBox gbDump;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtDumpPath;
        private System.Windows.Forms.CheckBox chkDumpCreate;
        private System.Windows.Forms.TabControl tabSettings;
        private System.Windows.Forms.Button btnDumpChoosePath;
        private System.Windows.Forms.Button btnDumpCreate;
        private System.Windows.Forms.TabPage pageUpdate;
        private System.Windows.Forms.CheckBox chkAutoUpdate;
    }
}
