using System.Collections;
using System.ComponentModel;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// Comparer whose result is reversed when SortDirection is Descending.
    /// </summary>
    public abstract class DirectionalComparer : IComparer
    {
        public ListSortDirection? SortDirection { get; set; }

        public int Compare(object x, object y)
        {
            int result = CompareInternal(x, y);
            return SortDirection == ListSortDirection.Descending ? -result : result;
        }

        protected abstract int CompareInternal(object x, object y);
    }
}
