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
        private List<ListViewItem> m_Selection = new List<ListViewItem>();
        private bool m_Clicking;

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // Changes the list makes itself during a click are not kept; the click is applied in
            // OnMouseUp to the selection from before it.
            if (!m_Clicking && (Control.MouseButtons & MouseButtons.Left) == 0)
            {
                m_Selection = SelectedItems.Cast<ListViewItem>().ToList();
            }
            base.OnSelectedIndexChanged(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            m_Clicking = e.Button == MouseButtons.Left;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            ListViewItem item = GetItemAt(e.X, e.Y);
            if (m_Clicking && item != null && Control.ModifierKeys == Keys.None)
            {
                bool select = !m_Selection.Contains(item);
                foreach (ListViewItem other in Items)
                {
                    other.Selected = other == item ? select : MultiSelect && m_Selection.Contains(other);
                }
            }
            m_Clicking = false;
            m_Selection = SelectedItems.Cast<ListViewItem>().ToList();
            base.OnMouseUp(e);
        }
    }
}
