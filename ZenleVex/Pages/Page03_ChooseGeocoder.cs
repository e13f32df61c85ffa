/*
 * Drives two wizard steps that pick and order geocoders for the shared geocoder manager. The
 * choose page lists every provider the manager describes and, on Next, initializes the chosen one
 * and writes its key into SelectedGeoCoder. It then swaps the provider's property pages into the
 * parent wizard right after itself, and adds an ordering page when more than one geocoder is
 * selected. InitGeocoder is hooked onto the NextPressed of each inserted property page, or of the
 * following page when none were inserted, so GeoCoderProcess is built or reset only after
 * configuration. The ordering page reads SelectedGeoCoder on activation and writes it back in the
 * new order on Next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenleVex.Pages;
using BriveVik.Common.Controls.Wizard;
using BriveVik.GeoCoder.Common;
using BriveVik.GeoCoder.Common.Controls.GeoCoderConfiguration;
using BriveVik.GeoCoder.Engine;
using BriveVik.GeoCoder.GeoCoderProcess;
using BriveVik.Common.Logging;

namespace ZenleVex.Pages {
    /// <summary>
    /// Seite 3.x - Geocodierungsablauf
    /// </summary>
    public partial class Page03x_GeocoderSettings : WizardPage {
        public Page03x_GeocoderSettings() {
            InitializeComponent();
        }

        private void Page03x_GeocoderSettings_PageActivating(object sender, EventArgs e) {
            List<IGeoCoder> geocoders = new List<IGeoCoder>();
            // Each stored key is resolved to its provider through the manager, so the list follows
            // the manager's current order.
            foreach (string guid in GeoCoderApplication.Current.GeoCoderManager.SelectedGeoCoder) {
                IGeoCoder item = GeoCoderApplication.Current.GeoCoderManager.GetGeoProvider(guid);
                geocoders.Add(item);
            }
            // Sorting descending on a bool puts geocoders before data enrichers, and
            // OrderByDescending is stable, so the manager order survives within each group:
            // [enricher A, geocoder B, geocoder C] becomes [B, C, A].
            var geo = geocoders.OrderByDescending(go => go.IsGeoCoder);
            // The ordered query is re-evaluated by each Count and ElementAt call; items are
            // inserted one by one in that sorted order.
            for (int i = 0; i < geo.Count(); i++) {
                var item = new GeoCoderConfigurationItem();
                item.GeoCoderName = geo.ElementAt(i).Name;
                item.IsGeoCoder = geo.ElementAt(i).IsGeoCoder;
                item.Image = geo.ElementAt(i).Icon;
                geocoderWizard.Insert(item);
            }
        }

        private void Page03x_GeocoderSettings_NextPressed(object sender, System.ComponentModel.CancelEventArgs e) {
            // überprüfe, dass der erste GeoCoder die Eigenschaft IsGeoCoder hat
            if (this.geocoderWizard.Items.Count > 0) {
                // Enrichers add data to addresses that already carry coordinates, so a
                // non-geocoder at index 0 is refused and the user stays on the page.
                if (!geocoderWizard.Items[0].IsGeoCoder) {
                    TraceHelper.TraceError("Fehler: Datengeocoder an erster Position");
                    // Fehlermeldung
                    System.Windows.Forms.MessageBox.Show(
                        "Adressen können erst mit Daten angereichert werden,\n" +
                        "wenn diese vorher geocodiert wurden!\n" +
                        "Bitte korrigieren Sie den Geocodierungsablauf so,\n" +
                        "dass als erstes die Adressen geocodiert werden.",
                        "Fehler",
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Error);

                    e.Cancel = true;
                    return;
                }

                // The manager's list is emptied and refilled so it holds exactly the sequence
                // arranged here, with no keys left from the earlier order.
                GeoCoderApplication.Current.GeoCoderManager.SelectedGeoCoder.Clear();
                GeoCoderApplication.Current.GeoCoderManager.SelectedGeoCoder.AddRange(geocoderWizard.GetSortedGeoCoders().ToArray());
                TraceHelper.TraceInformation("Info: Geocodierungsablauf wurde konfiguriert! Neue Reihenfolge Geocoder => " + GeoCoderApplication.Current.GeoCoderManager.ToString());
            }
            else {
                TraceHelper.TraceError("Fehler: Keine Geocoder ausgewählt.");
                // Fehlermeldung
                System.Windows.Forms.MessageBox.Show(
                    "Es wurden keine GeoCoder ausgewählt!",
                    "Fehler",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);

                e.Cancel = true;
            }
        }
    }



    /// <summary>
    /// Seite 3 - GeoCoder auswählen
    /// </summary>
    public partial class Page03_ChooseGeocoder : WizardPage {
        #region Properties

        /// <summary>
        /// Pages this page put into the parent wizard, kept so the next Next press can remove the
        /// same instances before inserting a fresh set.
        /// </summary>
        private List<WizardPage> m_ProviderPages;
        /// <summary>
        /// True while the list is being filled, so SelectedIndexChanged raised by setting Selected
        /// leaves CanNext alone.
        /// </summary>
        private bool m_IsLoadingGeoCoder;

        #endregion

        #region Constructor

        /// <summary>
        /// Konstruktor
        /// </summary>
        public Page03_ChooseGeocoder() {
            InitializeComponent();

            // Liste der Wizardseiten des Geo Coders 
            m_ProviderPages = new List<WizardPage>();
        }

        #endregion

        #region Events

        /// <summary>
        /// bei Größenänderung der Seite
        /// </summary>
        private void Page03_ChooseGeocoder_Resize(object sender, EventArgs e) {
            if (ParentWizard != null) {
                if (this.lstGeoCoder.TileSize.Height != 0
                    && this.ParentWizard.WindowState != System.Windows.Forms.FormWindowState.Minimized) {
                    // Only the width changes: tiles take the list's full client width so each
                    // provider fills one row, while the height is kept, and a zero height or a
                    // minimized wizard skips the update.
                    this.lstGeoCoder.TileSize = new System.Drawing.Size(this.lstGeoCoder.ClientSize.Width, this.lstGeoCoder.TileSize.Height);
                }
            }
        }

        private void Page03_ChooseGeocoder_ValidatingPage(object sender, System.ComponentModel.CancelEventArgs e) {
        }

        /// <summary>
        /// beim Auswählen des "Weiter" Buttons
        /// </summary>
        private void Page03_ChooseGeocoder_NextPressed(object sender, System.ComponentModel.CancelEventArgs e) {
            // The cursor is reset on both cancels and at the end.
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

            // The selection is rebuilt from the list on every Next, so a provider chosen on an
            // earlier pass does not stay selected.
            GeoCoderApplication.Current.GeoCoderManager.SelectedGeoCoder.Clear();
            foreach (System.Windows.Forms.ListViewItem pItem in lstGeoCoder.SelectedItems) {
                try {
                    // A key is added only after InitializeGeocoder returns; if it throws, the
                    // message is shown and the key is skipped, and CanNext ends up reflecting the
                    // last item processed.
                    GeoCoderApplication.Current.GeoCoderManager.InitializeGeocoder(pItem.Tag.ToString());
                    GeoCoderApplication.Current.GeoCoderManager.SelectedGeoCoder.Add(pItem.Tag.ToString());
                    CanNext = true;
                }
                catch (Exception ex) {
                    CanNext = false;
                    System.Windows.Forms.MessageBox.Show(
                        this,
                        ex.Message,
                        "Information", 
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Information,
                        System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }
            }
            ValidatePage(true);
            // Workaround not to get exception when doubleclick item 
            if (GeoCoderApplication.Current.GeoCoderManager.SelectedGeoCoder.Count == 0) {
                // With nothing selected in the list there is no key to fall back on, so Next is
                // refused and the wait cursor is cleared first.
                if (this.lstGeoCoder.SelectedItems.Count == 0) {
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                    e.Cancel = true;
                    return;
                }
                // The first selected item's key is recorded even though its initialization did not
                // succeed; whether the step proceeds is decided by CanNext just below.
                GeoCoderApplication.Current.GeoCoderManager.SelectedGeoCoder.Add(this.lstGeoCoder.SelectedItems[0].Tag.ToString());
            }

            e.Cancel = !this.CanNext;

            if (e.Cancel) {
                this.Cursor = System.Windows.Forms.Cursors.Default;
                return;
            }

            // entferne die bisherigen Wizard Seiten
            foreach (WizardPage pWizardPage in m_ProviderPages) {
                // Removing the earlier pages first means that after choosing geocoder A and then
                // B, only B's pages are left in the wizard.
                this.ParentWizard.Pages.Remove(pWizardPage);
            }
            m_ProviderPages.Clear();
            // Insertion starts directly after this page; example: this page at index 2, provider A
            // with two property pages and provider B with one gives pages at 3, 4 and 5, and the
            // ordering page at 6.
            int iPosition = this.ParentWizard.GetPageIndex(this) + 1;

            #region Add Configpages

            foreach (string pSelectedGeoCoder in GeoCoderApplication.Current.GeoCoderManager.SelectedGeoCoder) {
                foreach (WizardPage pWizard in GeoCoderApplication.Current.GeoCoderManager.GetGeoProvider(pSelectedGeoCoder).PropertyPages) {
                    m_ProviderPages.Add(pWizard);
                    // Inserting at iPosition and then incrementing it keeps each provider's pages
                    // in their PropertyPages order and the providers in SelectedGeoCoder order.
                    this.ParentWizard.Pages.Insert(iPosition, pWizard);
                    // Each inserted provider page rebuilds or resets the GeoCoderProcess when it
                    // is left with Next; removed first, so a page inserted again keeps one handler.
                    pWizard.NextPressed -= new System.ComponentModel.CancelEventHandler(InitGeocoder);
                    pWizard.NextPressed += new System.ComponentModel.CancelEventHandler(InitGeocoder);
                    iPosition++;
                }
            }

            // add the geocoderwizard
            if (GeoCoderApplication.Current.GeoCoderManager.SelectedGeoCoder.Count > 1) {
                // A new ordering page is created on each pass and gets no InitGeocoder handler;
                // its own Next writes the final order into SelectedGeoCoder.
                WizardPage p = new Page03x_GeocoderSettings();
                m_ProviderPages.Add(p);
                this.ParentWizard.Pages.Insert(iPosition, p);
            }


            if (m_ProviderPages.Count() > 0) {
                // The wizard is sent to the first inserted page instead of its default successor.
                ParentWizard.NextPage = m_ProviderPages[0];
            }
            else {
                // Without provider pages the page following this one becomes the next page, and
                // InitGeocoder is hooked onto it so the process is still prepared when that page
                // is left.
                ParentWizard.NextPage = ParentWizard.GetPage(ParentWizard.GetPageIndex(this) + 1);
                // Removed before it is added, so after several passes InitGeocoder still runs once
                // per click.
                ParentWizard.NextPage.NextPressed -= new System.ComponentModel.CancelEventHandler(InitGeocoder);
                ParentWizard.NextPage.NextPressed += new System.ComponentModel.CancelEventHandler(InitGeocoder);
            }

            #endregion



            TraceHelper.TraceInformation("Info: Ausgewählte(r) Geocoder => " + GeoCoderApplication.Current.GeoCoderManager.ToString());
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Hier muss der GeoCoderProcess neu instanziert werden!
        /// Hier wird davon ausgegangen, dass sich die Konfiguration aller Geocoder in der letzen Seite des 
        /// Konfigurationsdialogs befindet. Es wäre effizienter den GeoCoderProcess erst instanzieren, wenn eine
        /// Konfigurationsänderungen aktiv geworden ist, aber in der Hoffnung den Quellcode so einfach zu halten
        /// und wahrscheinlich weniger fehleranfällig zu machen, wurde hierauf verzichtet, dennoch sollte diese
        /// Thema kritisch überprüft werden.
        /// </summary>
        private void InitGeocoder(object sender, EventArgs e) {
            // GeoCoderProcess neu instanzieren
            if (GeoCoderApplication.Current.GeoCoderProcess == null) {
                // A new process is built only when none exists; its address preparation data is
                // loaded straight after construction.
                try {
                    GeoCoderApplication.Current.GeoCoderProcess = new DynamicGeoCoderProcess();
                    GeoCoderApplication.Current.GeoCoderProcess.AddressPreparation.LoadFile();
                    TraceHelper.TraceInformation("Info: GeoCoderProcess neu instanziert!");
                }
                catch (System.IO.FileNotFoundException ex) {
                    // A missing file is reported but the step is not cancelled and the new process
                    // stays assigned; when the message names the special case definition file, the
                    // user is also told addresses will not be prepared.
                    if (ex.Message.Contains("AddressSpecialCaseDefinition")) {
                        TraceHelper.DisplayError(this, null, "Die Datei " + ex.Message + " wurde im Programmverzeichnis nicht gefunden!\nAdressen werden während des Geocodierungsvorgangs nicht aufbereitet!");
                    }
                    else {
                        TraceHelper.DisplayError(this, null, "Die Datei " + ex.Message + " wurde im Programmverzeichnis nicht gefunden!");
                    }
                }
                catch (Exception ex) {
                    // The handler is only ever attached as a CancelEventHandler, so e can be cast
                    // to CancelEventArgs to stop the step.
                    TraceHelper.DisplayError(this, ex);
                    // The half-built process is dropped and the step refused, so Next builds it anew.
                    GeoCoderApplication.Current.GeoCoderProcess?.Dispose();
                    GeoCoderApplication.Current.GeoCoderProcess = null;
                    ((System.ComponentModel.CancelEventArgs)e).Cancel = true;
                }
            }
            else {
                // An existing process is reset rather than rebuilt, so configuration changed on
                // the earlier pages is picked up.
                GeoCoderApplication.Current.GeoCoderProcess.ResetGeoCoderProcess();
            }
        }

        /// <summary>
        /// Gewählter GeoCoder und letzte Seite => Finish
        /// </summary>
        private void Page03_ChooseGeocoder_FinishPressed(object sender, System.ComponentModel.CancelEventArgs e) {
            // Finish is allowed only when CanFinish is still true after validation.
            ValidatePage(true);
            e.Cancel = !this.CanFinish;
        }

        private void lstGeoCoder_DoubleClick(object sender, EventArgs e) {
        }

        /// <summary>
        /// Geo Coder Liste laden
        /// </summary>
        private void Page03_ChooseGeocoder_PageActivating(object sender, EventArgs e) {
            // Bild aktualisieren
            ParentWizard.CaptionImage = ZenleVex.Properties.Resources.Page3_CaptionImage;

            // Liste mit Geo Coder löschen
            lstGeoCoder.Items.Clear();
            // Both lists are cleared together on each activation so list items and icons are
            // rebuilt in the same order.
            imageList1.Images.Clear();


            // CanNext starts out true and is turned off below only when no provider is available.
            CanNext = true;
            // Geo Coder ermitteln
            Dictionary<string, string> geoCoder = GeoCoderApplication.Current.GeoCoderManager.GetGeoProviderDescriptions();

            // With no providers there is nothing to choose, so Next and Finish are both disabled
            // and the list stays empty.
            if (geoCoder.Count == 0) {
                CanNext = false;
                CanFinish = false;
                TraceHelper.TraceError("Fehler: Es wurden keine GeoCoder initialisiert!");
                // Fehlermeldung
                System.Windows.Forms.MessageBox.Show(
                    "Es können keine GeoCoder ausgewählt werden!\n\n" +
                    "Entweder wurde kein GeoCoder gefunden oder,\n" + 
                    "diese(r) konnte(n) nicht ordnungsgemäß initialisiert werden.\n" +
                    "In der Regel fehlen Referenzen (*.dll), die benötigt werden.",
                    "Fehler",
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error);

                return;
            }

            m_IsLoadingGeoCoder = true;
            foreach (System.Collections.Generic.KeyValuePair<string, string> item in geoCoder) {
                IGeoCoder pGeoCoder = GeoCoderApplication.Current.GeoCoderManager.GetGeoProvider(item.Key);

                // imageList1 is cleared on every activation, so ImageIndex points at this icon.
                imageList1.Images.Add(pGeoCoder.Icon);
                System.Windows.Forms.ListViewItem element = new System.Windows.Forms.ListViewItem(pGeoCoder.Name);
                // The provider key is kept in Tag; NextPressed reads it back with Tag.ToString()
                // to initialize and record the geocoder.
                element.Tag = item.Key;
                element.ImageIndex = imageList1.Images.Count - 1;
                element.SubItems.Add(item.Value);
    

                // wenn Eintrag vorhanden, dann default selektieren
                if (GeoCoderApplication.Current.GeoCoderManager.SelectedGeoCoder.Contains(item.Key)) {
                    element.Selected = true;
                }
                else {
                    element.Selected = false;
                }
                lstGeoCoder.Items.Add(element);
            }
            m_IsLoadingGeoCoder = false;

            // default selektiert den ersten Eintrag
            if (lstGeoCoder.SelectedItems.Count == 0 && lstGeoCoder.Items.Count > 0 && GeoCoderApplication.Current.GeoCoderManager.SelectedGeoCoder.Count == 0) {
                // The first item is selected by default only on a first visit, when neither the
                // list nor the manager holds a selection.
                lstGeoCoder.Items[0].Selected = true;
            }

            ValidatePage(true);

            // bekommt den Fokus
            lstGeoCoder.Focus();

            // wenn nur Eintrag vorhanden, wizard weiter und GeoCoder bereits auswählen
            if (lstGeoCoder.Items.Count == 1) {
                // The cast throws InvalidCastException if the parent wizard does not implement
                // ILastWizardPage.
                ILastWizardPage p = (ILastWizardPage)ParentWizard;
                if (p.LastPage != null && !string.Equals(p.LastPage.Name, "HereMapsCredentialsPage", System.StringComparison.InvariantCultureIgnoreCase)) {
                    // With a single provider the page skips itself, unless the wizard has no last
                    // page or the last page carries the name compared here.
                    ParentWizard.GoNext();
                }
            }
        }

        /// <summary>
        /// wenn anderer Geo Coder ausgewählt wurde die Felder wieder editierbar machen
        /// </summary>
        private void lstGeoCoder_SelectedIndexChanged(object sender, EventArgs e) {
            // Selections made while loading are ignored; a selection by the user turns Next back
            // on.
            if (m_IsLoadingGeoCoder) return;
            CanNext = true;
        }

        #endregion


        private void lstGeoCoder_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
            if (e.Button == System.Windows.Forms.MouseButtons.Left) {
                // A left double click focuses the list and revalidates the page.
                if (e.Clicks == 2) {
                    this.lstGeoCoder.Focus();
                    ValidatePage(true);
                }
            }
        }
    }
}
