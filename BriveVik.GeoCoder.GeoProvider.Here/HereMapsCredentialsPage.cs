/*
 * Wizard page with one text box for the customer ID that the web geocoder sends to the service. On
 * activation an empty box is filled from the licence information. On Next a blank entry is refused
 * with a message, which keeps the page open. Otherwise the trimmed ID is written to the geocoder
 * set in GeoCoder, which must be assigned before Next is pressed.
 */
using BriveVik.Common.Controls.Wizard;
using BriveVik.GeoCoder.Common;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriveVik.GeoCoder.GeoProvider.Here
{
    /// <summary>
    /// Property page of the HERE geocoder: the customer ID for the geocoding web service.
    /// </summary>
    public class HereMapsCredentialsPage : WizardPage
    {
        private TextBox txtCustomerID;

        public HereGeoCoder GeoCoder { get; set; }

        public HereMapsCredentialsPage()
        {
            Label lblCustomerID = new Label();
            lblCustomerID.Text = "Kundennummer:";
            lblCustomerID.AutoSize = true;
            lblCustomerID.Location = new System.Drawing.Point(20, 23);

            txtCustomerID = new TextBox();
            txtCustomerID.Name = "txtCustomerID";
            txtCustomerID.Location = new System.Drawing.Point(130, 20);
            txtCustomerID.Width = 250;

            Controls.Add(lblCustomerID);
            Controls.Add(txtCustomerID);
            Name = "HereMapsCredentialsPage";
            Caption = "HERE (Online)";
            Description = "Bitte geben Sie Ihre Kundennummer für den Geocodierungsdienst ein.";
            CaptionImage = Properties.Resources.here;
            Size = new System.Drawing.Size(600, 300);
            PageActivating += new EventHandler(HereMapsCredentialsPage_PageActivating);
            NextPressed += new CancelEventHandler(HereMapsCredentialsPage_NextPressed);
        }

        private void HereMapsCredentialsPage_PageActivating(object sender, EventArgs e)
        {
            // An ID already entered wins over the one of the licence
            if (string.IsNullOrEmpty(txtCustomerID.Text))
            {
                // A new licence object is read on each activation that finds the box empty.
                txtCustomerID.Text = new GeoCoderLincenseInfo().CustomerID;
            }
        }

        private void HereMapsCredentialsPage_NextPressed(object sender, CancelEventArgs e)
        {
            // Whitespace only, such as "  ", counts as missing; activation does not replace it,
            // because it fills only a null or empty box.
            if (string.IsNullOrWhiteSpace(txtCustomerID.Text))
            {
                MessageBox.Show(this, "Bitte geben Sie Ihre Kundennummer ein.", "Kundennummer fehlt", MessageBoxButtons.OK, MessageBoxIcon.Information);
                e.Cancel = true;
                return;
            }
            // Surrounding spaces are dropped, so " 4711 " is stored as "4711".
            GeoCoder.CustomerID = txtCustomerID.Text.Trim();
        }
    }
}
