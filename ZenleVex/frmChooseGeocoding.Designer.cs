namespace ZenleVex
{
    partial class frmChooseGeocoding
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmChooseGeocoding));
            this.btnGeocoding = new BriveVik.Common.Controls.CommandLink();
            this.btnReverseGeocoding = new BriveVik.Common.Controls.CommandLink();
            this.SuspendLayout();
            // 
            // btnGeocoding
            // 
            this.btnGeocoding.BackColor = System.Drawing.Color.White;
            this.btnGeocoding.DescriptionText = "Ermittlen und anreichern der Koordinaten von vorhandenen Adressen.";
            this.btnGeocoding.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnGeocoding.HeaderText = "Geocodierung";
            this.btnGeocoding.Location = new System.Drawing.Point(12, 12);
            this.btnGeocoding.Name = "btnGeocoding";
            this.btnGeocoding.Size = new System.Drawing.Size(378, 105);
            this.btnGeocoding.TabIndex = 0;
            this.btnGeocoding.Click += new System.EventHandler(this.btnGeocoding_Click);
            // 
            // btnReverseGeocoding
            // 
            this.btnReverseGeocoding.BackColor = System.Drawing.Color.White;
            this.btnReverseGeocoding.DescriptionText = "Ermitteln von Adressen an Hand bestehenden Koordinaten.";
            this.btnReverseGeocoding.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnReverseGeocoding.HeaderText = "Reverse-Geocodierung";
            this.btnReverseGeocoding.Location = new System.Drawing.Point(12, 123);
            this.btnReverseGeocoding.Name = "btnReverseGeocoding";
            this.btnReverseGeocoding.Size = new System.Drawing.Size(378, 105);
            this.btnReverseGeocoding.TabIndex = 1;
            this.btnReverseGeocoding.Click += new System.EventHandler(this.btnReverseGeocoding_Click);
            // 
            // frmChooseGeocoding
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(402, 239);
            this.Controls.Add(this.btnReverseGeocoding);
            this.Controls.Add(this.btnGeocoding);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmChooseGeocoding";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Bitte wählen Sie eine Geocodierungs-Art";
            this.ResumeLayout(false);
        }

        private BriveVik.Common.Controls.CommandLink btnGeocoding;
        private BriveVik.Common.Controls.CommandLink btnReverseGeocoding;
    }
}
