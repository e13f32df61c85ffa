using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using RegistryStore = BriveVik.Common.Registry.Registry;

namespace BriveVik.Common.Utilities.UI_Helper.MRUList
{
    /// <summary>
    /// Designer component keeping a most-recently-used list (e.g. of file names) in the registry
    /// below the section SubKey.
    /// </summary>
    public class MRUList : Component
    {
        public MRUList()
        {
        }

        public MRUList(IContainer container)
        {
            container.Add(this);
        }

        [DefaultValue(10)]
        public int MaxItems { get; set; } = 10;

        public string SubKey { get; set; } = "MRU";

        /// <summary>
        /// When false, each program version keeps its own list.
        /// </summary>
        public bool VersionIndependend { get; set; }

        /// <summary>
        /// The entries, most recent first.
        /// </summary>
        public List<string> Items
        {
            get
            {
                List<string> items = new List<string>();
                for (int i = 0; i < MaxItems; i++)
                {
                    string item = RegistryStore.ReadValue(Section, "Item" + i, "");
                    if (item.Length > 0)
                        items.Add(item);
                }
                return items;
            }
        }

        /// <summary>
        /// Puts item at the top of the list; the oldest entries beyond MaxItems drop out.
        /// </summary>
        public void Add(string item)
        {
            List<string> items = Items;
            items.Remove(item);
            items.Insert(0, item);
            for (int i = 0; i < MaxItems; i++)
                RegistryStore.WriteValue(Section, "Item" + i, i < items.Count ? items[i] : "");
        }

        private string Section
        {
            get { return VersionIndependend ? SubKey : SubKey + @"\" + Application.ProductVersion; }
        }
    }
}
