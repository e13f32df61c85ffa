using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ZenleVex.Pages
{
    /// <summary>
    /// A ListView where a left click toggles the clicked item as a Ctrl+click would: the other
    /// selected items stay selected (when MultiSelect is on), and clicking a selected item
    /// deselects it.
    /// </summary>
    public class MultiSelectNoCTRLKeyListView : ListView
    {
        /// <summary>
        /// The selection before the current mouse press; changes made while the left button is
        /// down are not recorded.
        /// </summary>
        private List<ListViewItem> m_Selection = new List<ListViewItem>();

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            if ((Control.MouseButtons & MouseButtons.Left) == 0)
            {
                m_Selection = SelectedItems.Cast<ListViewItem>().ToList();
            }
            base.OnSelectedIndexChanged(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            ListViewItem item = GetItemAt(e.X, e.Y);
            if (e.Button == MouseButtons.Left && item != null && Control.ModifierKeys == Keys.None)
            {
                bool select = !m_Selection.Contains(item);
                foreach (ListViewItem other in Items)
                {
                    other.Selected = other == item ? select : MultiSelect && m_Selection.Contains(other);
                }
                m_Selection = SelectedItems.Cast<ListViewItem>().ToList();
            }
            base.OnMouseUp(e);
        }
    }
}
