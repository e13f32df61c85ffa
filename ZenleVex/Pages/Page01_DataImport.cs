/*
 * Lets the user pick an import data provider on the first wizard page and splices that provider's
 * own property pages into the wizard right after it. Activation fills the tile list with every
 * usable provider, and Next stores the chosen provider in the application-wide
 * GeoCoderApplication.Current and inserts its pages, replacing any inserted before. Each inserted
 * page gets a caption image when it activates. The one whose name contains "Page2" also gets a
 * Next handler that checks the row count of the loaded table, and for web geocoders the remaining
 * transaction quota, before the wizard may move on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using BriveVik.Common;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.Data;
using BriveVik.GeoCoder.Common;
using BriveVik.GeoCoder.Engine;

namespace ZenleVex.Pages
{
    public partial class Page01_DataImport : WizardPage
    {
        /// <summary>
        /// Set while the quota request is awaited, so that pressing Next again during the request
        /// is cancelled instead of starting a second request.
        /// </summary>
        bool _IsValidating = false;
        /// <summary>
        /// Pages taken from the chosen provider and inserted into the wizard; kept so a later Next
        /// can remove exactly these pages before inserting new ones.
        /// </summary>
        private List<WizardPage> m_ProviderPages = new List<WizardPage>();

        public Page01_DataImport()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stretches each tile to the full list width so every provider fills one row. This is
        /// skipped while the window is minimized, because the client width is not meaningful then,
        /// and before the page belongs to a wizard (Mono scales the page while it is built).
        /// </summary>
        private void Page01_DataImport_Resize(object sender, EventArgs e)
        {
            if (ParentWizard != null && ParentWizard.WindowState != FormWindowState.Minimized)
                lstProviders.TileSize = new System.Drawing.Size(lstProviders.ClientSize.Width, lstProviders.TileSize.Height);
        }

        #region Wizard Stuff
        private bool Valid
        {
            get
            {
                // Each check below rejects the page: no provider chosen, a provider that cannot
                // retrieve data, or neither a postcode nor a city column mapped.
                if (GeoCoderApplication.Current.ImportDataProvider == null)
                    return false;

                if (GeoCoderApplication.Current.ImportDataProvider.CanRetrieveData == false)
                    return false;

                if (GeoCoderApplication.Current.PLZColumn == null && GeoCoderApplication.Current.CityColumn == null)
                    return false;

                return false;

            }
        }

        private void Page01_DataImport_PageActivating(object sender, EventArgs e)
        {
            ParentWizard.CaptionImage = Properties.Resources.Page1_CaptionImage;

            ParentWizard.PanelBottom.Controls["btnOptions"].Visible = false;

            // Both lists are cleared together so that an icon's position in imageList1 matches the
            // ImageIndex given to its item below.
            lstProviders.Items.Clear();
            imageList1.Images.Clear();
            foreach (IDataProvider provider in DataProviders.Import)
            {
                // Providers that report CanUseProvider as false are left out of the list.
                if (provider.CanUseProvider == true)
                {
                    imageList1.Images.Add(provider.Icon);
                    ListViewItem item = new ListViewItem(provider.Title);
                    item.Tag = provider;
                    item.ImageIndex = imageList1.Images.Count - 1;
                    // Fills the second column so every tile has a subitem.
                    item.SubItems.Add(" ");
                    lstProviders.Items.Add(item);
                }
            }

            // After the Clear above nothing is selected, so the first provider is preselected
            // whenever any exist.
            if (lstProviders.SelectedItems.Count == 0 && lstProviders.Items.Count > 0)
                lstProviders.Items[0].Selected = true;

            ValidatePage(true);
        }

        private void Page01_DataImport_NextPressed(object sender, CancelEventArgs e)
        {
            ValidatePage(true);
            e.Cancel = !CanNext;
            if (e.Cancel == true)
                return;

            // Removes the pages inserted by an earlier Next, for example after the user went back,
            // so they are not inserted twice.
            foreach (WizardPage page in m_ProviderPages)
                ParentWizard.Pages.Remove(page);
            m_ProviderPages.Clear();

            // The ValidatingPage handler sets CanNext only when exactly one item is selected, so
            // index 0 exists here.
            IDataProvider provider = (IDataProvider)lstProviders.SelectedItems[0].Tag;

            // If the chosen provider has the same type as the one already stored, the stored
            // instance is kept along with any state it holds, rather than the fresh list instance.
            if (GeoCoderApplication.Current.ImportDataProvider != null &&
                GeoCoderApplication.Current.ImportDataProvider.GetType() == provider.GetType())
            {
                provider = GeoCoderApplication.Current.ImportDataProvider;
            }

            GeoCoderApplication.Current.ImportDataProvider = provider;

            int index = ParentWizard.GetPageIndex(this) + 1;

            // For this caption the pages are inserted from position 6 instead of directly after
            // this page.
            if (provider.Caption == "Manuelle Konfliktauflösung")
            {
                index = 6;
            }


            foreach (WizardPage page in provider.PropertyPages)
            {
                m_ProviderPages.Add(page);
                ParentWizard.Pages.Insert(index, page);
                // Removing before adding keeps exactly one subscription even if the provider
                // returns the same page objects on a later Next.
                page.PageActivating -= page_PageActivating;
                page.PageActivating += page_PageActivating;
                index++;
            }
            if (m_ProviderPages.Count > 0)
            {
                // Sends the wizard to the first inserted page next.
                ParentWizard.NextPage = m_ProviderPages[0];
            }
            ParentWizard.PanelBottom.Controls["btnOptions"].Visible = false;
        }

        void page_PageActivating(object sender, EventArgs e)
        {
            WizardPage page = (WizardPage)sender;
            page.ShowFinish = false;
            if (page.Name.Contains("Page1"))
            {
                page.ParentWizard.CaptionImage = Properties.Resources.PropertyPage_DataSource;
            }
            if (page.Name.Contains("Page2"))
            {
                page.ParentWizard.CaptionImage = Properties.Resources.PropertyPage_Table;

                // Each activation of this page subscribes the validation handler;
                // page_Deactivating or a successful validation removes it again.
                page.NextPressed += page_ValidateImportData;
                page.PageDeactivating += page_Deactivating;
            }
        }

        void page_Deactivating(object sender, EventArgs e)
        {
            WizardPage page = (WizardPage)sender;
            UnbindValidateImportData(page);
            page.PageDeactivating -= page_Deactivating;
        }
        private void UnbindValidateImportData(WizardPage page)
        {
            page.NextPressed -= page_ValidateImportData;
        }

        async void page_ValidateImportData(object sender, CancelEventArgs e)
        {
            // A second Next while the quota request is still awaited is simply cancelled.
            if (_IsValidating == true)
            {
                e.Cancel = true;
                return;
            }

            // A null table counts as zero rows, so it gets the same empty-source message.
            DataTable source = GeoCoderApplication.Current.ImportDataProvider.Table;
            int rowCount = 0;
            if (source != null)
                rowCount = source.Rows.Count;

            if (rowCount == 0)
            {
                string msg = string.Format("Die von Ihnen gewählte Datenquelle enthält keine Adressen.\n" +
                    "Bitte wählen Sie eine andere Datenquelle aus.");
                MessageBox.Show(this, msg, "Leere Datenquelle", MessageBoxButtons.OK);
                e.Cancel = true;
                return;
            }

            WizardPage page = (WizardPage)sender;

            IGeoCoder coder = GeoCoderApplication.Current.
                GeoCoderManager.GetGeoProvider(GeoCoderApplication.Current.
                GeoCoderManager.GetCurrentGeoCoder(false));

            // Only web geocoders are checked against a quota; for any other coder the event is
            // left as it came in.
            if (coder is IGeoCoderWeb == true)
            {
                // Cancel is set before the await, because the wizard reads it as soon as the
                // handler reaches the await. If the data may proceed, the handler later unbinds
                // itself and calls GoNext, so it does not run again for that move.
                e.Cancel = true;
                _IsValidating = true;
                GeoCoderTransactionInfo info;
                try
                {
                    info = await ((IGeoCoderWeb)coder).GetTransactionInfo();
                }
                catch (Exception ex)
                {
                    // A failed request (e.g. no connection) is reported; the user stays on the page
                    // and may press Next again.
                    _IsValidating = false;
                    TraceHelper.DisplayError(this, ex, ex.Message);
                    return;
                }
                _IsValidating = false;
                // Example: 500 rows with 200 transactions left shows this message and the user
                // stays. With 12000 rows and 15000 left the next branch asks for confirmation.
                if (rowCount > info.AvalibleTransactions)
                {
                    string msg = string.Format("Die von Ihnen gewählte Datenquelle enthält mehr Adressen ({0}), als Ihr derzeitiges " +
                        "Kontingent ({1}) zulässt.", rowCount, info.AvalibleTransactions);
                    MessageBox.Show(this, msg, "Kein Kontingent verfügbar", MessageBoxButtons.OK);
                }
                else if (rowCount > 10000)
                {
                    string msg = string.Format("Aufgrund der von Ihnen ausgewählten {0} Adressen, kann die Laufzeit mehrere Stunden betragen.\n" +
                        "Wollen Sie mit den ausgewählten Daten fortfahren?", rowCount);

                    // Answering No leaves Cancel set, so the user stays on the page.
                    if (MessageBox.Show(this, msg, "Warnung", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        UnbindValidateImportData(page);
                        e.Cancel = false;
                        ParentWizard.GoNext();
                    }
                }
                else
                {
                    UnbindValidateImportData(page);
                    e.Cancel = false;
                    ParentWizard.GoNext();
                }
            }
        }

        private void Page01_DataImport_FinishPressed(object sender, CancelEventArgs e)
        {
            ValidatePage(true);
            e.Cancel = !CanFinish;
        }

        private void Page01_DataImport_ValidatingPage(object sender, CancelEventArgs e)
        {
            // Next needs exactly one selected provider. Finish additionally needs Valid.
            CanNext = lstProviders.SelectedItems.Count == 1;
            CanFinish = CanNext && Valid;
        }
        #endregion

        #region Control Events

        private void lstProviders_SelectedIndexChanged(object sender, EventArgs e)
        {
            ValidatePage(true);
        }

        private void lstProviders_DoubleClick(object sender, EventArgs e)
        {
            ParentWizard.GoNext();
        }

        #endregion
    }
}
