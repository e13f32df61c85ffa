using System.ComponentModel;

namespace BriveVik.Common.Utilities.UI_Helper.MRUList
{
    /// <summary>
    /// Designer component of a most-recently-used list of file names: only the settings the export
    /// pages' designer code sets; no list is kept.
    /// </summary>
    public class MRUList : Component
    {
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
    }
}
