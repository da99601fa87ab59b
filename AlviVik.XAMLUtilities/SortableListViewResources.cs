using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// Sorting for grid view columns: SortDirection marks the sorted column, and a click on the
    /// header of a list whose view model is a GridViewModel sorts by that column (ascending, then
    /// descending on the next click).
    /// </summary>
    public static class SortableListViewResources
    {
        static SortableListViewResources()
        {
            EventManager.RegisterClassHandler(typeof(GridViewColumnHeader), ButtonBase.ClickEvent, new RoutedEventHandler(ColumnHeader_Click));
        }

        public static readonly DependencyProperty SortDirectionProperty = DependencyProperty.RegisterAttached(
            "SortDirection", typeof(ListSortDirection?), typeof(SortableListViewResources), new PropertyMetadata(null));

        public static ListSortDirection? GetSortDirection(DependencyObject obj)
        {
            return (ListSortDirection?)obj.GetValue(SortDirectionProperty);
        }

        public static void SetSortDirection(DependencyObject obj, ListSortDirection? value)
        {
            obj.SetValue(SortDirectionProperty, value);
        }

        /// <summary>
        /// Applies the direction already marked on a column of the grid view, if any.
        /// </summary>
        public static void InitializeView(GridView gridView, ICollectionView view)
        {
            var sorted = gridView.Columns.FirstOrDefault(c => GetSortDirection(c) != null);
            if (sorted != null)
                SortByColumn(gridView, view, sorted, GetSortDirection(sorted));
        }

        /// <summary>
        /// Sorts the view by the column's DisplayMemberBinding path and marks the column with the
        /// direction; the other columns lose their mark. A null direction removes the sort.
        /// </summary>
        public static void SortByColumn(GridView gridView, ICollectionView view, GridViewColumn column, ListSortDirection? direction)
        {
            if (gridView != null)
            {
                foreach (var other in gridView.Columns.Where(c => c != column))
                    SetSortDirection(other, null);
            }
            SetSortDirection(column, direction);
            if (view == null) return;

            string path = (column.DisplayMemberBinding as Binding)?.Path?.Path;
            if (view is ListCollectionView listView)
            {
                if (direction == null || path == null)
                {
                    listView.CustomSort = null;
                    return;
                }
                var comparer = listView.CustomSort as PropertyComparer ?? new PropertyComparer();
                if (comparer.SetParameters(view, direction, path) || listView.CustomSort != comparer)
                    listView.CustomSort = comparer;
            }
            else
            {
                using (view.DeferRefresh())
                {
                    view.SortDescriptions.Clear();
                    if (direction != null && path != null)
                        view.SortDescriptions.Add(new SortDescription(path, direction.Value));
                }
            }
        }

        private static void ColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            var header = sender as GridViewColumnHeader;
            if (header?.Column == null || header.Role == GridViewColumnHeaderRole.Padding) return;
            var listView = Utilities.FindAncestor(typeof(ListView), header) as ListView;
            if (!(listView?.DataContext is GridViewModel model) || !model.ListViewInitialized) return;
            var direction = GetSortDirection(header.Column) == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            SortByColumn(listView.View as GridView, model.ListView, header.Column, direction);
        }
    }
}
