/*
 * Wizard page where the user picks the target Excel file for an export. The ExcelDataWriter
 * assigns itself through ExportProvider, and on activation the page shows that writer's current
 * Filename. Typing or browsing updates the name, and TextChanged enables Next and Finish only for
 * a non-blank name that has an extension and whose folder exists. Next, and Finish through it,
 * copy the name into the ExcelDataWriter and fix the sheet name to GeoCoder.
 */
using BriveVik.Common;
using BriveVik.Common.Controls.Wizard;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using BriveVik.Common.Controls;
using BriveVik.Common.Utilities.UI_Helper;
using System.ComponentModel.Design;
using System.Security.Cryptography;


namespace BriveVik.DataWriter
{
    /// <summary>
    /// Zeigt die Eigenschaften an
    /// </summary>
    public partial class ExcelDataProviderExportPage1 : WizardPage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ExcelDataProviderExportPage1()
            : base()
        {
            InitializeComponent();

            // Both stay disabled until txtFilename_TextChanged accepts a name.
            this.CanFinish = false;
            this.CanNext = false;
        }

        private IDataWriter exportProvider;

        /// <summary>
        /// Exportprovider
        /// </summary>
        public IDataWriter ExportProvider
        {
            get
            {
                return this.exportProvider;
            }
            set
            {
                this.exportProvider = value;
                // InitProvider runs only for a non-null writer. It is a hook that does nothing
                // here and is meant to be overridden.
                if (this.exportProvider != null)
                {
                    InitProvider();
                }
            }
        }

        /// <summary>
        /// Initialisiert die Anzeige
        /// </summary>
        protected virtual void InitProvider()
        {
        }

        /// <summary>
        /// Validate page
        /// </summary>
        private void ExcelDataProviderExportPage1_ValidatingPage(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Initialize Page
        /// </summary>
        private void ExcelDataProviderExportPage1_PageActivating(object sender, EventArgs e)
        {            
            // ExportProvider must be an IFileBasedDataWriter by the time the page is shown.
            // Setting Text raises TextChanged, which recomputes CanNext and CanFinish for the
            // restored name.
            this.txtFilename.Text = (this.ExportProvider as IFileBasedDataWriter).Filename;
            ValidatePage(true);
        }

        /// <summary>
        /// btnSaveNewFile_Click
        /// </summary>
        private void btnSaveNewFile_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                saveFileDialog.Filter = "Excel 2007 Arbeitsmappe (*.xlsx)|*.xlsx|Excel 2003 Arbeitsmappe (*.xls)|*.xls";
                saveFileDialog.RestoreDirectory = true;
                saveFileDialog.Title = "Speichern";
                // The dialog doesn't check that the file or path exists and doesn't ask before
                // overwriting. Whether the name is usable is decided by TextChanged.
                saveFileDialog.CheckFileExists = false;
                saveFileDialog.CheckPathExists = false;
                saveFileDialog.AddExtension = true;
                saveFileDialog.OverwritePrompt = false;

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // Assigning the chosen path runs txtFilename_TextChanged, which enables or
                    // disables the buttons.
                    this.txtFilename.Text = saveFileDialog.FileName;
                }
            }
        }        

        /// <summary>
        /// ExcelDataProviderExportPage1_FinishPressed
        /// </summary>
        private void ExcelDataProviderExportPage1_FinishPressed(object sender, CancelEventArgs e)
        {
            // Finish follows CanNext, so finishing is refused under the same filename checks as
            // moving on; otherwise it stores filename and sheet name as Next does.
            e.Cancel = !this.CanNext;
            if (!e.Cancel)
            {
                ExcelDataProviderExportPage1_NextPressed(sender, e);
            }
        }

        /// <summary>
        /// ExcelDataProviderExportPage1_NextPressed
        /// </summary>
        private void ExcelDataProviderExportPage1_NextPressed(object sender, CancelEventArgs e)
        {            
            // The hard cast requires ExportProvider to be an ExcelDataWriter. Any other writer
            // throws InvalidCastException here.
            ExcelDataWriter exProv = (ExcelDataWriter)this.ExportProvider;
            exProv.Filename = this.txtFilename.Text;                        
            // The sheet name is fixed: every export from this page creates a sheet named GeoCoder.
            exProv.TableName = "GeoCoder";

            this.exportProvider = exProv;
        }
        
        private void txtFilename_TextChanged(object sender, EventArgs e)
        {
            // A name of only spaces counts as empty.
            if (string.IsNullOrEmpty(this.txtFilename.Text.Trim()))
            {
                this.CanFinish = false;
                this.CanNext = false;
                return;
            }

            // A name without an extension, such as C:\Daten\export, is rejected, since the writer
            // picks its provider from the extension.
            if (string.IsNullOrEmpty(Path.GetExtension(txtFilename.Text)))
            {
                this.CanFinish = false;
                this.CanNext = false;
                return;
            }            

            // The name is accepted only if its folder exists: C:\Daten\out.xlsx passes only when
            // C:\Daten exists. A bare out.xlsx yields an empty directory name, which
            // Directory.Exists reports as false.
            this.CanNext = Directory.Exists(Path.GetDirectoryName(this.txtFilename.Text));
            this.CanFinish = this.CanNext;
        }
    }
}
