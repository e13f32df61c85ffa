namespace ZenleVex.Pages
{
    partial class Page04_Filter
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.NumericUpDown numTotalPercent;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel pNumControls;
        private System.Windows.Forms.ToolTip tt;
        private System.Windows.Forms.ImageList imgList;



        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.numTotalPercent = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.pNumControls = new System.Windows.Forms.Panel();
            this.tt = new System.Windows.Forms.ToolTip(this.components);
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numTotalPercent)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.groupBox2.Controls.Add(this.numTotalPercent);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Location = new System.Drawing.Point(107, 26);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(432, 113);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Gesamtbewertung:";
            // 
            // numTotalPercent
            // 
            this.numTotalPercent.Location = new System.Drawing.Point(176, 73);
            this.numTotalPercent.Name = "numTotalPercent";
            this.numTotalPercent.Size = new System.Drawing.Size(48, 20);
            this.numTotalPercent.TabIndex = 0;
            this.numTotalPercent.ValueChanged += new System.EventHandler(this.numTotalPercent_ValueChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(230, 75);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(43, 13);
            this.label3.TabIndex = 1;
            this.label3.Text = "Prozent";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(91, 75);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(79, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Schwellenwert:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(48, 25);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(310, 26);
            this.label1.TabIndex = 0;
            this.label1.Text = "Stellen Sie hier ein, ab welchem Wert das Ergebnis plausibel ist. \r\nUnterhalb vom" +
                " Schwellenwert wird das Ergebnis verworfen.";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right);
            this.groupBox1.AutoSize = true;
            this.groupBox1.Controls.Add(this.pNumControls);
            this.groupBox1.Location = new System.Drawing.Point(107, 170);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(432, 88);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Gewichtung einzelner Bewertungskriterien:";
            // 
            // pNumControls
            // 
            this.pNumControls.AutoScroll = true;
            this.pNumControls.AutoScrollMinSize = new System.Drawing.Size(0, 1);
            this.pNumControls.AutoSize = true;
            this.pNumControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pNumControls.Location = new System.Drawing.Point(3, 16);
            this.pNumControls.Name = "pNumControls";
            this.pNumControls.Size = new System.Drawing.Size(426, 69);
            this.pNumControls.TabIndex = 0;
            // 
            // imgList
            // 
            this.imgList.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imgList.ImageSize = new System.Drawing.Size(16, 16);
            this.imgList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // Page04_Filter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CanApply = true;
            this.Caption = "Bewertungskriterien";
            this.CaptionImage = global::ZenleVex.Properties.Resources.Page4_CaptionImage;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox2);
            this.Description = "Die Geocodierungsergebnisse werden an Hand von Bewertungskriterien validiert. Die" +
                " Bewertungskriterien sowie deren Gewichtung können Sie bei Bedarf verändern.";
            this.Name = "Page04_Filter";
            this.ShowFinish = false;
            this.Size = new System.Drawing.Size(645, 403);
            this.PageActivating += new System.EventHandler(this.Page04_Filter_PageActivating);
            this.PageDeactivating += new System.EventHandler(this.Page04_Filter_PageDeactivating);
            this.NextPressed += new System.ComponentModel.CancelEventHandler(this.Page04_Filter_NextPressed);
            this.BackPressed += new System.ComponentModel.CancelEventHandler(this.Page04_Filter_BackPressed);
            this.CancelPressed += new System.ComponentModel.CancelEventHandler(this.Page04_Filter_CancelPressed);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numTotalPercent)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
