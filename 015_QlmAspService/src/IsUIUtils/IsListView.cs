/*
 * Moves the selected row one place up or down by swapping its sub-item texts, checked state and
 * tag with the neighbouring row, rather than moving the ListViewItem objects themselves, then
 * selects and scrolls to the neighbour. A flag records that a move was requested so callers can
 * tell the order may have changed.
 */
using System.Windows.Forms;

namespace IsUIUtils
{
    /// <summary>
    /// List view whose items can be moved up or down.
    /// </summary>
    public class IsListView : ListView
    {
        private bool m_bFieldOrderModified;

        public bool FieldOrderModified => m_bFieldOrderModified;

        /// <summary>
        /// Moves the item in the list view down or up
        /// </summary>
        /// <param name="moveUp">True if moving up, else false</param>
        public void MoveListViewItem(bool moveUp)
        {
            // Set before any check, so it becomes true even when nothing is selected or the row is
            // already at the edge, and nothing in this class resets it.
            m_bFieldOrderModified = true;

            if (SelectedIndices.Count == 0)
                return;

            // Only the first selected index is moved.
            var index = SelectedIndices[0];

            if (!moveUp)
            {
                if (index == Items.Count - 1)
                    return;

                bool bTempChecked;

                object tempItem = null;
                // The column count comes from the selected item, and each sub-item's text is
                // exchanged with the neighbour's, so the neighbour needs at least that many
                // sub-items.
                for (var colIndex = 0; colIndex < Items[index].SubItems.Count; ++colIndex)
                {
                    var strTemp = Items[index + 1].SubItems[colIndex].Text;
                    Items[index + 1].SubItems[colIndex].Text = Items[index].SubItems[colIndex].Text;
                    Items[index].SubItems[colIndex].Text = strTemp;
                }

                // Checked state and Tag are swapped along with the text so each row's data stays
                // together.
                bTempChecked = Items[index + 1].Checked;
                Items[index + 1].Checked = Items[index].Checked;
                Items[index].Checked = bTempChecked;

                tempItem = Items[index + 1].Tag;
                Items[index + 1].Tag = Items[index].Tag;
                Items[index].Tag = tempItem;

                // The old item is deselected so that only the moved row stays selected.
                Items[index].Selected = false;
                // Example: moving index 2 down swaps the contents of rows 2 and 3, then selects
                // row 3 and scrolls it into view.
                Items[index + 1].Selected = true;
                EnsureVisible(index + 1);
                Focus();
                Refresh();

                return;
            }
            else
            {
                // The first row cannot move up, just as the last row cannot move down.
                if (index == 0)
                    return;

                // Now we swap with the item before ours
                bool bTempChecked;

                object tempItem = null;
                for (var colIndex = 0; colIndex < Items[index].SubItems.Count; ++colIndex)
                {
                    var strTemp = Items[index - 1].SubItems[colIndex].Text;
                    Items[index - 1].SubItems[colIndex].Text = Items[index].SubItems[colIndex].Text;
                    Items[index].SubItems[colIndex].Text = strTemp;
                }

                bTempChecked = Items[index - 1].Checked;
                Items[index - 1].Checked = Items[index].Checked;
                Items[index].Checked = bTempChecked;

                tempItem = Items[index - 1].Tag;
                Items[index - 1].Tag = Items[index].Tag;
                Items[index].Tag = tempItem;

                // Selects the row the content moved to and scrolls it into view.
                Items[index - 1].Selected = true;
                EnsureVisible(index - 1);
                Focus();
                Refresh();

                return;
            }
        }
    }
}
