namespace ZenleVex.Pages
{
    partial class Page01_DataImport
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
            "test",
            "tet2"}, -1);
            this.lstProviders = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.tt = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // lstProviders
            // 
            this.lstProviders.Alignment = System.Windows.Forms.ListViewAlignment.Left;
            this.lstProviders.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.lstProviders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstProviders.HideSelection = false;
            this.lstProviders.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem1});
            this.lstProviders.LargeImageList = this.imageList1;
            this.lstProviders.Location = new System.Drawing.Point(20, 20);
            this.lstProviders.MultiSelect = false;
            this.lstProviders.Name = "lstProviders";
            this.lstProviders.Size = new System.Drawing.Size(571, 310);
            this.lstProviders.TabIndex = 0;
            this.lstProviders.TileSize = new System.Drawing.Size(184, 32);
            this.tt.SetToolTip(this.lstProviders, "Wählen Sie ein Datenformat aus, mit dem Sie Adressen importieren möchten");
            this.lstProviders.UseCompatibleStateImageBehavior = false;
            this.lstProviders.View = System.Windows.Forms.View.Tile;
            this.lstProviders.SelectedIndexChanged += new System.EventHandler(this.lstProviders_SelectedIndexChanged);
            this.lstProviders.DoubleClick += new System.EventHandler(this.lstProviders_DoubleClick);
            // 
            // imageList1
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(32, 32);
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // Page01_DataImport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Caption = "Adressen laden";
            this.Controls.Add(this.lstProviders);
            this.Description = "Bitte wählen Sie die Schnittstelle, über die auf die Adressen zugegriffen werden " +
                "soll.";
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "Page01_DataImport";
            this.Padding = new System.Windows.Forms.Padding(20);
            this.ShowFinish = false;
            this.Size = new System.Drawing.Size(611, 350);
            this.PageActivating += new System.EventHandler(this.Page01_DataImport_PageActivating);
            this.NextPressed += new System.ComponentModel.CancelEventHandler(this.Page01_DataImport_NextPressed);
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.Page01_DataImport_FinishPressed);
            this.ValidatingPage += new System.ComponentModel.CancelEventHandler(this.Page01_DataImport_ValidatingPage);
            this.Resize += new System.EventHandler(this.Page01_DataImport_Resize);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ListView lstProviders;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ToolTip tt;


    }
}
