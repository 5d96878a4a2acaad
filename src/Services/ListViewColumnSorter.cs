using System;
using System.Collections;
using System.Windows.Forms;

namespace FluentCleaner.Classic.Services
{
    /// <summary>
    /// Generic column sorter for <see cref="ListView"/> controls.
    /// Supply a <see cref="KeySelector"/> lambda that extracts an
    /// <see cref="IComparable"/> key from a <see cref="ListViewItem"/> for a
    /// given column index.  Call <see cref="ToggleSort"/> from the
    /// <see cref="ListView.ColumnClick"/> handler to toggle direction.
    /// </summary>
    internal sealed class ListViewColumnSorter : IComparer
    {
        public int SortColumn;
        public SortOrder Order = SortOrder.Ascending;
        public Func<ListViewItem, int, IComparable> KeySelector;

        public int Compare(object x, object y)
        {
            // Without a selector, or for non-item arguments, every pair compares equal, so sorting
            // yields no meaningful order.
            if (KeySelector == null || !(x is ListViewItem a) || !(y is ListViewItem b))
                return 0;
            // The key for the left item must be non-null, and both keys must be mutually
            // comparable, or this throws.
            int r = KeySelector(a, SortColumn).CompareTo(KeySelector(b, SortColumn));
            return Order == SortOrder.Descending ? -r : r;
        }

        /// <summary>Toggles sort direction when the same column is clicked again.</summary>
        public void ToggleSort(int column)
        {
            // This only updates state; the caller must still call ListView.Sort to reorder rows.
            if (SortColumn == column)
                Order = Order == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            else
            {
                SortColumn = column;
                Order = SortOrder.Ascending;
            }
        }
    }
}
