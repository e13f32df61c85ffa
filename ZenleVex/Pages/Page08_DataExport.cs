/*
 * Shows a wizard page that lists the available export writers as tiles and splices the chosen
 * writer's property pages into the parent wizard right behind it. When the page is activated, the
 * list is rebuilt from DataProviders.Export and the item whose title matches the import provider
 * is preselected. Each selection change removes the previously inserted pages, stores the writer
 * in GeoCoderApplication.Current.ExportDataProvider and inserts its ExportPropertyPages. On Next,
 * if the export writer has the same title as the import provider, the writer is given the input's
 * file name or SQL connection settings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZenleVex.Properties;
using BriveVik.Common.Controls.Wizard;
using BriveVik.Common.Logging;
using BriveVik.DataWriter;
using BriveVik.GeoCoder.Common.Helper;
using BriveVik.GeoCoder.Engine;

namespace ZenleVex.Pages {

    /// <summary>
    /// WizardPage zur Auswahl des Exportformats
    /// </summary>
	public class Page08_DataExport : WizardPage {
		/// <summary>
		/// Container for the image list and tooltip; Dispose releases it together with the page.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ListView lstExportProviders;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ToolTip tt;
		/// <summary>
		/// Pages of the currently selected writer that were inserted into ParentWizard.Pages; they
		/// are removed again before another writer's pages go in.
		/// </summary>
		List<WizardPage> m_ExportProviderPages = new List<WizardPage>();

		/// <summary>
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
		/// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.ListViewItem listViewItem23 = new System.Windows.Forms.ListViewItem(new string[] {
            "test",
            "tet2"}, -1);
			this.lstExportProviders = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.tt = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			// 
			// lstExportProviders
			// 
			this.lstExportProviders.Alignment = System.Windows.Forms.ListViewAlignment.Left;
			this.lstExportProviders.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
			this.lstExportProviders.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lstExportProviders.HideSelection = false;
			this.lstExportProviders.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
            listViewItem23});
			this.lstExportProviders.LargeImageList = this.imageList1;
			this.lstExportProviders.Location = new System.Drawing.Point(20, 20);
			this.lstExportProviders.MultiSelect = false;
			this.lstExportProviders.Name = "lstExportProviders";
			this.lstExportProviders.Size = new System.Drawing.Size(571, 310);
			this.lstExportProviders.TabIndex = 1;
			this.lstExportProviders.TileSize = new System.Drawing.Size(184, 32);
			this.tt.SetToolTip(this.lstExportProviders, "Wählen Sie ein Dateiformat, in dem die Daten exportiert werden sollen.");
			this.lstExportProviders.UseCompatibleStateImageBehavior = false;
			this.lstExportProviders.View = System.Windows.Forms.View.Tile;
			this.lstExportProviders.SelectedIndexChanged += new System.EventHandler(this.lstExportProviders_SelectedIndexChanged);
			this.lstExportProviders.DoubleClick += new System.EventHandler(this.lstExportProviders_DoubleClick);
			// 
			// imageList1
			// 
			this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
			this.imageList1.ImageSize = new System.Drawing.Size(32, 32);
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// Page08_DataExport
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Caption = "Geocodierungsergebnisse exportieren";
			this.Controls.Add(this.lstExportProviders);
			this.Description = "Bitte wählen Sie ein Datei-/Datenbankformat, in das die Geocodierungsergebnisse ex" +
    "portiert werden sollen.";
			this.Name = "Page08_DataExport";
			this.Padding = new System.Windows.Forms.Padding(20);
			this.ShowFinish = false;
			this.Size = new System.Drawing.Size(611, 350);
			this.PageActivating += new System.EventHandler(this.Page08_DataExport_PageActivating);
			this.NextPressed += new System.ComponentModel.CancelEventHandler(this.Page08_DataExport_NextPressed);
			this.ValidatingPage += new System.ComponentModel.CancelEventHandler(this.Page08_DataExport_ValidatingPage);
			this.Resize += new System.EventHandler(this.Page08_DataExport_Resize);
			this.ResumeLayout(false);

		}
		#endregion

		public Page08_DataExport() {
			InitializeComponent();
		}

		/// <summary>
		/// Stretches each tile to the list's client width so every provider fills a full row; the
		/// tile height is kept, and the width is left alone while the wizard is minimized.
		/// </summary>
		private void Page08_DataExport_Resize(object sender, EventArgs e) {
			if (this.ParentWizard != null) {
				if (this.lstExportProviders.TileSize.Height != 0 && this.ParentWizard.WindowState != FormWindowState.Minimized) {
					this.lstExportProviders.TileSize = new System.Drawing.Size(lstExportProviders.ClientSize.Width, lstExportProviders.TileSize.Height);
				}
			}
		}

		private void Page08_DataExport_PageActivating( object sender, EventArgs e ) {
            this.ParentWizard.CaptionImage = Resources.Page8_CaptionImage;
			// The list and its image list are rebuilt on every activation; each item's index
			// points at the icon just added.
			this.lstExportProviders.Items.Clear();
			this.imageList1.Images.Clear();
			// Image index and item are added in step, so item N shows icon N; the writer object
			// itself travels in Tag.
			foreach( IDataWriter provider in DataProviders.Export ) {
				this.imageList1.Images.Add( provider.Icon );
				ListViewItem item = new ListViewItem(provider.Title);
				item.Tag = provider;
				item.ImageIndex = this.imageList1.Images.Count - 1;
				// Blindcolumn hinzufügen
				item.SubItems.Add( " " );
				// das "richtige" (also das aktuell in GeoCoderApplication verwendete DataProvider) selektieren
				if (GeoCoderApplication.Current.ImportDataProvider.Title.ToLowerInvariant()==provider.Title.ToLowerInvariant()) {
					item.Selected = true;
				}
				this.lstExportProviders.Items.Add( item );
			}
			// ist noch keiner selektiert, dann wähle den ersten aus
			if (this.lstExportProviders.SelectedItems.Count==0 && this.lstExportProviders.Items.Count>0) {
				this.lstExportProviders.Items[0].Selected=true;
			}
			// Asks for validation again now that a selection may have been made, so the Next
			// button reflects it.
			ValidatePage(true);
		}

		private void Page08_DataExport_ValidatingPage(object sender, System.ComponentModel.CancelEventArgs e) {
			// MultiSelect is off, so the count is 0 or 1; Next and Finish are enabled only when
			// one writer is chosen.
			this.CanNext = this.lstExportProviders.SelectedItems.Count==1;
			this.CanFinish = this.CanNext;
		}

		private void lstExportProviders_SelectedIndexChanged(object sender, EventArgs e) {
			try {
				ValidatePage(true);
				// Clearing the old pages first keeps switching between writers from piling up
				// property pages in the wizard.
				foreach( WizardPage prevPage in m_ExportProviderPages ) {
					this.ParentWizard.Pages.Remove( prevPage );
				}
				m_ExportProviderPages.Clear();
				if ( this.lstExportProviders.SelectedItems.Count > 0 ) {
					// Tag holds the IDataWriter stored during activation.
					IDataWriter selectedProvider = (IDataWriter)this.lstExportProviders.SelectedItems[0].Tag;
					// So bleibt ein zwischenzeitlich geänderter/eingestellter Provider in den Optionen
					if ( GeoCoderApplication.Current.ExportDataProvider != null
                      &&  GeoCoderApplication.Current.ExportDataProvider.GetType() == selectedProvider.GetType() )
                    {
						// Reusing the stored instance of the same type keeps the settings already
						// made on it and on its property pages.
						selectedProvider = GeoCoderApplication.Current.ExportDataProvider;
					}
					else {
						GeoCoderApplication.Current.ExportDataProvider = selectedProvider;
					}
					// Fallback position if no page named Page08_DataExport is found.
					int insertPosition = 10;
					foreach( WizardPage wPage in this.ParentWizard.Pages ) {
						if ( wPage.Name == "Page08_DataExport" ) {
							insertPosition = this.ParentWizard.Pages.IndexOf( wPage ) + 1;
							break;
						}
					}
					// zum Import: "Filter"-Seiten sind nach den Source-Provider-Seiten
                    foreach (WizardPage wPage in this.ParentWizard.Pages) {
					    // Example: this page at index 7 gives position 8; if the settings page
					    // exists, the two pages it brings in move that to 10.
					    if ( wPage.Name == "Page03x_GeocoderSettings" ) {
						    insertPosition += 2; // zwei Seiten, die eingeblendet werden
						    break;
					    }
				    }
					// insertPosition advances after each insert, so the writer's pages keep their
					// own order.
					foreach( WizardPage page in selectedProvider.ExportPropertyPages ) {
						m_ExportProviderPages.Add( page );
						this.ParentWizard.Pages.Insert( insertPosition, page );
						// Removed before it is attached, so pages from the stored writer that are
						// inserted again keep one subscription.
						page.PageActivating -= new EventHandler(ExportProviderPage_PageActivating);
						page.PageActivating += new EventHandler(ExportProviderPage_PageActivating);
						insertPosition++;
					}
					// Next jumps to the writer's first property page, or to the page after this
					// one when the writer has none.
					if (m_ExportProviderPages.Count > 0) {
						this.ParentWizard.NextPage = m_ExportProviderPages[0];
					}
                    else {
						this.ParentWizard.NextPage = this.ParentWizard.GetPage(this.ParentWizard.GetPageIndex(this)+1);
					}
                    TraceHelper.TraceInformation("Info: ExportProvider => " + GeoCoderApplication.Current.ExportDataProvider.Title, null);
				}
			}
            catch (Exception ex) {
				// Any failure while swapping pages is reported to the user and not rethrown.
				TraceHelper.DisplayError(this, ex);
			}
		}

		// Export-Providerseiten sollen nicht diese Funktionalität des ParentWizard zeigen
		// also: Weiter über diese Seiten hinweg auf die letzte Seite zum Start der
		// Geocodierung gehen
		private void ExportProviderPage_PageActivating(object sender, EventArgs e) {
			// The page that raised the event, i.e. one of the inserted writer pages.
			WizardPage page = (WizardPage)sender;
			page.ShowFinish = false;
            // Only pages whose Name contains "Page1" get the data-source caption image; the others
            // keep the current one.
            if (page.Name.Contains("Page1")) {
                page.ParentWizard.CaptionImage = Resources.PropertyPage_DataSource;
            }
		}

		private void lstExportProviders_DoubleClick(object sender, EventArgs e) {
			// Double-clicking a tile acts like pressing Next, which runs the NextPressed check
			// below.
			this.ParentWizard.GoNext();
		}

        private void Page08_DataExport_NextPressed(object sender, System.ComponentModel.CancelEventArgs e) {
            // Blocks leaving the page without exactly one selected writer.
            e.Cancel=!this.CanNext;
            if (e.Cancel) return;
            /* weil ich das Konzept der Datenbankverbindungen, dem ZenleVex verwendet, mit den 
             * vorhandenen Klassen nicht für alle Formate zufriedenstellend lösen kann, gehe ich den
             * Umweg über leere Instanzen des DataProvider und DataWriter bzw. versuche - wenn möglich -
             * von der Eingabe Werte zu übernehmen
             * */
            if (GeoCoderApplication.Current.ImportDataProvider.Title.ToLowerInvariant()==
                GeoCoderApplication.Current.ExportDataProvider.Title.ToLowerInvariant()) {
                // Runs only when import and export titles match case-insensitively, e.g. both
                // "CSV"; then the export target defaults to the input's file name.
                if (  GeoCoderApplication.Current.ImportDataProvider is BriveVik.Data.IFileBasedDataProvider
                   && GeoCoderApplication.Current.ExportDataProvider is BriveVik.DataWriter.IFileBasedDataWriter)
                {
                    var ip=(BriveVik.Data.IFileBasedDataProvider)GeoCoderApplication.Current.ImportDataProvider;
                    var dw=(BriveVik.DataWriter.IFileBasedDataWriter)GeoCoderApplication.Current.ExportDataProvider;
                    dw.Filename=ip.Filename;
                }
                if (  GeoCoderApplication.Current.ImportDataProvider  is BriveVik.Data.Providers.Common.SQLBasedDataProvider
                   && GeoCoderApplication.Current.ExportDataProvider  is BriveVik.DataWriter.ISQLBasedDataWriter)
                {
                    // Same format on both sides over SQL: the writer gets the input's connection
                    // string and table name.
                    var ip=(BriveVik.Data.Providers.Common.SQLBasedDataProvider)GeoCoderApplication.Current.ImportDataProvider;
                    var dw=(BriveVik.DataWriter.ISQLBasedDataWriter)GeoCoderApplication.Current.ExportDataProvider;
                    // Properties Notification gibt es natürlich hier nicht.
                    dw.ConnectionString=ip.ConnectionString;
                    dw.TableName=ip.TableName;
                    // die Properties für die Verbindung müssen ja nun aber wieder expliziert eingestellt
                    if (  ip is BriveVik.Data.Providers.SQLServerDataProvider.SQLServerDataProvider
                       && dw is BriveVik.DataWriter.SQLServerDataWriter) 
                    {
                        // SQL Server also needs its connection properties set explicitly; user
                        // name and password are copied only when Windows authentication is off.
                        var sip=(BriveVik.Data.Providers.SQLServerDataProvider.SQLServerDataProvider)GeoCoderApplication.Current.ImportDataProvider;
                        var sdw=(BriveVik.DataWriter.SQLServerDataWriter)GeoCoderApplication.Current.ExportDataProvider;
                        sdw.DatabaseName=sip.DatabaseName;
                        sdw.UseWindowsAuthentication=sip.UseWindowsAuthentication;
                        sdw.ServerName=sip.ServerName;
                        if (!sip.UseWindowsAuthentication) {
                            sdw.UserName=sip.UserName;
                            sdw.UserPassword=sip.UserPassword;
                        }
                    }
                }
                
            }
        }

	}
}
