namespace BriveVik.DataWriter
{
    partial class ExcelDataProviderExportPage1
    {
        /// <summary>
        /// Designer variable
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer support
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExcelDataProviderExportPage1));
            this.mruList1 = new BriveVik.Common.Utilities.UI_Helper.MRUList.MRUList(this.components);
            this.txtFilename = new System.Windows.Forms.ComboBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mruList1
            // 
            this.mruList1.MaxItems = 7;
            this.mruList1.SubKey = "ImportMRU";
            this.mruList1.VersionIndependend = false;
            // 
            // txtFilename
            // 
            this.txtFilename.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFilename.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.txtFilename.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            this.txtFilename.FormattingEnabled = true;
            this.txtFilename.Location = new System.Drawing.Point(21, 90);
            this.txtFilename.Name = "txtFilename";
            this.txtFilename.Size = new System.Drawing.Size(363, 21);
            this.txtFilename.TabIndex = 15;
            this.txtFilename.TextChanged += new System.EventHandler(this.txtFilename_TextChanged);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.Image = ((System.Drawing.Image)(resources.GetObject("btnBrowse.Image")));
            this.btnBrowse.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnBrowse.Location = new System.Drawing.Point(390, 88);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(28, 23);
            this.btnBrowse.TabIndex = 14;
            this.btnBrowse.Click += new System.EventHandler(this.btnSaveNewFile_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(18, 74);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 13;
            this.label1.Text = "Dateiname";
            // 
            // ExcelDataProviderExportPage1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Caption = "Daten exportieren";
            this.Controls.Add(this.txtFilename);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.label1);
            this.Description = "Bitte wählen Sie, wie die geocodierten Daten exportieren werden sollen.";
            this.Name = "ExcelDataProviderExportPage1";
            this.Size = new System.Drawing.Size(438, 212);
            this.PageActivating += new System.EventHandler(this.ExcelDataProviderExportPage1_PageActivating);
            this.NextPressed += new System.ComponentModel.CancelEventHandler(this.ExcelDataProviderExportPage1_NextPressed);
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.ExcelDataProviderExportPage1_FinishPressed);
            this.ValidatingPage += new System.ComponentModel.CancelEventHandler(this.ExcelDataProviderExportPage1_ValidatingPage);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        protected BriveVik.Common.Utilities.UI_Helper.MRUList.MRUList mruList1;
        protected System.Windows.Forms.ComboBox txtFilename;
        protected System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Label label1;
    }
}
