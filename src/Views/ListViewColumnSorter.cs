/*
 * Orders ListView items by a caller-supplied key read from column SortColumn, negating the
 * comparison when Order is Descending.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace FluentCleaner.Classic.Views
{
    internal sealed class ListViewColumnSorter : IComparer
    {
        public int SortColumn;
        public Func<ListViewItem, int, IComparable> KeySelector;
        public SortOrder Order = SortOrder.Ascending;

        public int Compare(object x, object y)
        {
            // A missing KeySelector or a non-item argument makes the pair compare as equal.
            if (KeySelector == null || !(x is ListViewItem left) || !(y is ListViewItem right))
                return 0;

            int result = KeySelector(left, SortColumn).CompareTo(KeySelector(right, SortColumn));
            return Order == SortOrder.Descending ? -result : result;
        }
    }
}
