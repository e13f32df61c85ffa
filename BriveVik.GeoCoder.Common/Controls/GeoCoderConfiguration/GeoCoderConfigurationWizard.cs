using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BriveVik.GeoCoder.Common.Controls.GeoCoderConfiguration
{
    /// <summary>
    /// Lists the chosen geocoders in the order they run; the user moves the selected one up or
    /// down.
    /// </summary>
    public class GeoCoderConfigurationWizard : UserControl
    {
        private ListView lvGeoCoder;
        private ImageList imageList;
        private Button btnUp;
        private Button btnDown;

        /// <summary>
        /// Gives the key the geocoder manager knows a geocoder by (its UniqueName) for the name the
        /// items carry; set by the plug-in loader. Without it the name is the key.
        /// </summary>
        public static Func<string, string> GeoCoderKeyResolver { get; set; }

        public GeoCoderConfigurationWizard()
        {
            Items = new List<GeoCoderConfigurationItem>();

            imageList = new ImageList();
            imageList.ImageSize = new System.Drawing.Size(16, 16);

            lvGeoCoder = new ListView();
            lvGeoCoder.Dock = DockStyle.Fill;
            lvGeoCoder.View = View.Details;
            lvGeoCoder.FullRowSelect = true;
            lvGeoCoder.HideSelection = false;
            lvGeoCoder.MultiSelect = false;
            lvGeoCoder.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            lvGeoCoder.SmallImageList = imageList;
            lvGeoCoder.Columns.Add("Geocoder", 250);
            lvGeoCoder.Columns.Add("Art", 150);

            btnUp = new Button();
            btnUp.Text = "Nach oben";
            btnUp.Size = new System.Drawing.Size(100, 23);
            btnUp.Location = new System.Drawing.Point(8, 0);
            btnUp.Click += (s, e) => MoveSelected(-1);

            btnDown = new Button();
            btnDown.Text = "Nach unten";
            btnDown.Size = new System.Drawing.Size(100, 23);
            btnDown.Location = new System.Drawing.Point(8, 29);
            btnDown.Click += (s, e) => MoveSelected(1);

            Panel pButtons = new Panel();
            pButtons.Dock = DockStyle.Right;
            pButtons.Width = 110;
            pButtons.Controls.Add(btnUp);
            pButtons.Controls.Add(btnDown);

            // The list is added first so it fills what the button panel leaves.
            Controls.Add(lvGeoCoder);
            Controls.Add(pButtons);
        }

        /// <summary>
        /// The geocoders in the shown order.
        /// </summary>
        public List<GeoCoderConfigurationItem> Items { get; private set; }

        /// <summary>
        /// Appends a geocoder; the page inserts on every visit, so a name already listed keeps its
        /// place.
        /// </summary>
        public void Insert(GeoCoderConfigurationItem item)
        {
            if (Items.Any(i => i.GeoCoderName == item.GeoCoderName))
            {
                return;
            }

            Items.Add(item);
            RefreshList(Items.Count - 1);
        }

        /// <summary>
        /// The keys of the geocoders in the shown order.
        /// </summary>
        public List<string> GetSortedGeoCoders()
        {
            return Items.Select(i => GeoCoderKeyResolver != null ? GeoCoderKeyResolver(i.GeoCoderName) : i.GeoCoderName).ToList();
        }

        private void MoveSelected(int offset)
        {
            if (lvGeoCoder.SelectedIndices.Count == 0)
            {
                return;
            }

            int index = lvGeoCoder.SelectedIndices[0];
            int target = index + offset;
            if (target < 0 || target >= Items.Count)
            {
                return;
            }

            GeoCoderConfigurationItem item = Items[index];
            Items[index] = Items[target];
            Items[target] = item;
            RefreshList(target);
        }

        private void RefreshList(int selectedIndex)
        {
            lvGeoCoder.BeginUpdate();
            lvGeoCoder.Items.Clear();
            imageList.Images.Clear();
            foreach (GeoCoderConfigurationItem item in Items)
            {
                int imageIndex = -1;
                if (item.Image != null)
                {
                    imageList.Images.Add(item.Image);
                    imageIndex = imageList.Images.Count - 1;
                }

                ListViewItem element = new ListViewItem(item.GeoCoderName, imageIndex);
                element.SubItems.Add(item.IsGeoCoder ? "Geocodierung" : "Datenanreicherung");
                lvGeoCoder.Items.Add(element);
            }
            lvGeoCoder.EndUpdate();

            if (selectedIndex >= 0 && selectedIndex < lvGeoCoder.Items.Count)
            {
                lvGeoCoder.Items[selectedIndex].Selected = true;
            }
        }
    }
}
