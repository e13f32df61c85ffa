namespace ZenleVex.Pages
{
    partial class Page03_ChooseGeocoder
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Page03_ChooseGeocoder));
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.tt = new System.Windows.Forms.ToolTip(this.components);
            this.lstGeoCoder = new ZenleVex.Pages.MultiSelectNoCTRLKeyListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader6 = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(32, 32);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // lstGeoCoder
            // 
            this.lstGeoCoder.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lstGeoCoder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstGeoCoder.FullRowSelect = true;
            this.lstGeoCoder.HideSelection = false;
            this.lstGeoCoder.LargeImageList = this.imageList1;
            this.lstGeoCoder.Location = new System.Drawing.Point(20, 20);
            this.lstGeoCoder.MultiSelect = false;
            this.lstGeoCoder.Name = "lstGeoCoder";
            this.lstGeoCoder.Size = new System.Drawing.Size(441, 289);
            this.lstGeoCoder.SmallImageList = this.imageList1;
            this.lstGeoCoder.TabIndex = 2;
            this.tt.SetToolTip(this.lstGeoCoder, "Wählen Sie einen Geocoder aus.");
            this.lstGeoCoder.UseCompatibleStateImageBehavior = false;
            this.lstGeoCoder.View = System.Windows.Forms.View.Tile;
            this.lstGeoCoder.SelectedIndexChanged += new System.EventHandler(this.lstGeoCoder_SelectedIndexChanged);
            this.lstGeoCoder.DoubleClick += new System.EventHandler(this.lstGeoCoder_DoubleClick);
            this.lstGeoCoder.MouseDown += new System.Windows.Forms.MouseEventHandler(this.lstGeoCoder_MouseDown);
            // 
            // Page03_ChooseGeocoder
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Caption = "Referenzdatenbestand auswählen";
            this.CaptionImage = ((System.Drawing.Image)(resources.GetObject("$this.CaptionImage")));
            this.Controls.Add(this.lstGeoCoder);
            this.Description = "Bitte wählen Sie einen der aufgelisteten Referenzdatenbestände aus, der für die Ge" +
                "ocodierung der Adressen verwendet werden soll.";
            this.Name = "Page03_ChooseGeocoder";
            this.Padding = new System.Windows.Forms.Padding(20);
            this.ShowFinish = false;
            this.Size = new System.Drawing.Size(481, 329);
            this.PageActivating += new System.EventHandler(this.Page03_ChooseGeocoder_PageActivating);
            this.NextPressed += new System.ComponentModel.CancelEventHandler(this.Page03_ChooseGeocoder_NextPressed);
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.Page03_ChooseGeocoder_FinishPressed);
            this.ValidatingPage += new System.ComponentModel.CancelEventHandler(this.Page03_ChooseGeocoder_ValidatingPage);
            this.Resize += new System.EventHandler(this.Page03_ChooseGeocoder_Resize);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ToolTip tt;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private MultiSelectNoCTRLKeyListView lstGeoCoder;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.ColumnHeader columnHeader5;
        private System.Windows.Forms.ColumnHeader columnHeader6;
    }
}
