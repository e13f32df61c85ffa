/*
 * Lets the user choose the Access file that an AccessDataWriter will write to. The page gets its
 * provider through ExportProvider and fills the path box from the provider's Filename each time
 * the page is activated. Every text change, whether typed or set by the browse dialog, re-checks
 * the path and enables or disables Next and Finish. Pressing Next, or an allowed Finish, copies
 * the path and a fixed table name back into the provider, so the provider must be set before the
 * page is shown or left.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BriveVik.Common.Controls.Wizard;

namespace BriveVik.DataWriter
{
    /// <summary>
    /// Wizard page that picks the target Access file; it enables Next and Finish only once the
    /// typed path has an extension and an existing directory.
    /// </summary>
    public class AccessDataProviderExportPage1 : WizardPage
    {
        /// <summary>
        /// The writer this page configures; the page reads it on activation and writes to it on
        /// Next or Finish.
        /// </summary>
        private IDataWriter exportProvider;
        private IContainer components;
        protected ComboBox txtFilename;
        protected Button btnBrowse;
        private Label label1;
        protected Common.Utilities.UI_Helper.MRUList.MRUList mruList1;

        public AccessDataProviderExportPage1()
        {
            this.InitializeComponent();

            // Both buttons stay disabled until txtFilename_TextChanged accepts a path.
            this.CanFinish = false;
            this.CanNext = false;
        }

        public IDataWriter ExportProvider
        {
            get => this.exportProvider;
            set
            {
                this.exportProvider = value;
                // InitProvider runs only for a non-null provider, so a subclass can rely on it in
                // that hook.
                if (this.exportProvider != null)
                {
                    this.InitProvider();
                }
            }
        }

        /// <summary>
        /// Empty here; an override runs after the new provider is already stored, so it can read
        /// ExportProvider.
        /// </summary>
        protected virtual void InitProvider()
        {
        }

        private void btnSaveNewFile_Click(object sender, EventArgs e)
        {
            using (var saveFileDialog1 = new SaveFileDialog())
            {
                saveFileDialog1.Filter = "Access Datenbank (*.mdb)|*.mdb|Access Datenbank (*.accdb)|*.accdb";
                saveFileDialog1.RestoreDirectory = true;
                saveFileDialog1.Title = "Speichern";
                // Appends the selected filter's extension to a name typed without one, e.g.
                // "daten" with the first filter becomes "daten.mdb", so the result passes the
                // extension check in txtFilename_TextChanged.
                saveFileDialog1.AddExtension = true;
                // An existing file is accepted without a prompt; Write then adds a table to that
                // file instead of creating a new one.
                saveFileDialog1.OverwritePrompt = false;

                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    this.txtFilename.Text = saveFileDialog1.FileName;
                }
            }
        }

        private void AccessDataProviderExportPage1_NextPressed(object sender, CancelEventArgs e)
        {
            // The cast throws if the provider is not an AccessDataWriter; the table name is always
            // fixed here, whatever the user chose.
            var p = (AccessDataWriter)this.exportProvider;
            p.Filename = this.txtFilename.Text;
            p.TableName = "GeoCoder";
            this.exportProvider = p;
        }

        private void AccessDataProviderExportPage1_ValidatingPage(object sender, CancelEventArgs e)
        {
        }

        private void AccessDataProviderExportPage1_FinishPressed(object sender, CancelEventArgs e)
        {
            // Finish is cancelled whenever Next would not be allowed, so both share the rule in
            // txtFilename_TextChanged; otherwise it stores file and table as Next does.
            e.Cancel = !this.CanNext;
            if (!e.Cancel)
            {
                this.AccessDataProviderExportPage1_NextPressed(sender, e);
            }
        }

        private void txtFilename_TextChanged(object sender, EventArgs e)
        {
            // Trim makes a path of only blanks count as empty, so "   " disables both buttons.
            if (string.IsNullOrEmpty(this.txtFilename.Text.Trim()))
            {
                this.CanFinish = false;
                this.CanNext = false;
                return;
            }

            // A path without an extension is rejected, because GetConnectionStringForFilename
            // picks the connection string by extension.
            if (string.IsNullOrEmpty(Path.GetExtension(this.txtFilename.Text)))
            {
                this.CanFinish = false;
                this.CanNext = false;
                return;
            }

            // The file itself need not exist, since Write creates it, but its directory must.
            this.CanNext = Directory.Exists(Path.GetDirectoryName(this.txtFilename.Text));
            this.CanFinish = this.CanNext;
        }

        /// <summary>
        /// Setting Text here raises TextChanged, so the buttons match the stored path each time the
        /// page is shown.
        /// </summary>
        private void AccessDataProviderExportPage1_PageActivating(object sender, EventArgs e)
        {
            // The as-cast yields null for a provider that is not file based, and reading Filename
            // then throws.
            this.txtFilename.Text = (this.ExportProvider as IFileBasedDataWriter).Filename;
        }

        /// <summary>
        /// mruList1 was created with components, so disposing components releases it together with
        /// the page.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AccessDataProviderExportPage1));
            this.txtFilename = new System.Windows.Forms.ComboBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.mruList1 = new BriveVik.Common.Utilities.UI_Helper.MRUList.MRUList(this.components);
            this.SuspendLayout();
            // 
            // txtFilename
            // 
            this.txtFilename.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.txtFilename.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.txtFilename.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystem;
            this.txtFilename.FormattingEnabled = true;
            this.txtFilename.Location = new System.Drawing.Point(22, 90);
            this.txtFilename.Name = "txtFilename";
            this.txtFilename.Size = new System.Drawing.Size(363, 21);
            this.txtFilename.TabIndex = 18;
            this.txtFilename.TextChanged += new System.EventHandler(this.txtFilename_TextChanged);
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowse.Image = ((System.Drawing.Image)(resources.GetObject("btnBrowse.Image")));
            this.btnBrowse.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnBrowse.Location = new System.Drawing.Point(391, 88);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(28, 23);
            this.btnBrowse.TabIndex = 17;
            this.btnBrowse.Click += new System.EventHandler(this.btnSaveNewFile_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(19, 74);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(58, 13);
            this.label1.TabIndex = 16;
            this.label1.Text = "Dateiname";
            // 
            // mruList1
            // 
            this.mruList1.MaxItems = 7;
            this.mruList1.SubKey = "ImportMRU";
            this.mruList1.VersionIndependend = false;
            // 
            // AccessDataProviderExportPage1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Caption = "Daten exportieren";
            this.Controls.Add(this.txtFilename);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.label1);
            this.Description = "Bitte wählen Sie, wie die geocodierten Daten exportieren werden sollen.";
            this.Name = "AccessDataProviderExportPage1";
            this.Size = new System.Drawing.Size(438, 212);
            this.PageActivating += new System.EventHandler(this.AccessDataProviderExportPage1_PageActivating);
            this.NextPressed += new System.ComponentModel.CancelEventHandler(this.AccessDataProviderExportPage1_NextPressed);
            this.FinishPressed += new System.ComponentModel.CancelEventHandler(this.AccessDataProviderExportPage1_FinishPressed);
            this.ValidatingPage += new System.ComponentModel.CancelEventHandler(this.AccessDataProviderExportPage1_ValidatingPage);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
