/*
 * Keeps a ListViewModel's collection view filtered by an IFilter. The Filter setter and the
 * model-change override move the PropertyChanged subscriptions to the new filter and list. A
 * "Filter" change from the filter or a "ListView" change from the list leads to RefreshList.
 * RefreshList reapplies the filter and re-raises "ListView", but only once the list's view is
 * initialized; until then the ListView getter installs the filter on first read.
 */
namespace AdventureTools.Core.ViewModel
{
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using AlviVik.XAMLUtilities;

    /// <summary>
    /// A list shown together with its filter. The list view is refreshed whenever the filter
    /// raises "Filter", and "ListView" is raised again so the selection can follow; enumerating
    /// gives the items that pass the filter, in view order.
    /// </summary>
    public class FilterableList : ListViewModelWrapper, IEnumerable<object>
    {
        IFilter _Filter;

        public FilterableList()
        {
        }

        public FilterableList(ListViewModel list, IFilter filter)
            : base(list)
        {
            Filter = filter;
        }

        public ListViewModel List
        {
            get { return Model as ListViewModel; }
            set { Model = value; }
        }

        public static PropertyUpdatePropertyData FilterProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(FilterableList), "Filter");

        [OwnedObject]
        public IFilter Filter
        {
            get { return FilterProperty.GetPropertyValue(this, ref _Filter); }
            set
            {
                // Kept before the update, which overwrites _Filter, so the old filter can still be
                // unsubscribed.
                var old = _Filter;
                // Subscriptions move only when the update reports a change, so setting the same
                // filter again adds no second handler.
                if (FilterProperty.UpdatePropertyValue(this, ref _Filter, value))
                {
                    if (old != null) old.PropertyChanged -= Filter_PropertyChanged;
                    if (value != null) value.PropertyChanged += Filter_PropertyChanged;
                    RefreshList();
                }
            }
        }

        /// <summary>
        /// The list's collection view, with the filter installed.
        /// </summary>
        public ICollectionView ListView
        {
            get
            {
                if (List == null) return null;
                var view = List.ListView;
                // Covers a filter set before the view existed: RefreshList skipped it then, and a
                // view without a filter gets it here.
                if (view != null && view.Filter == null && Filter != null)
                    List.Refresh(Filter);
                return view;
            }
        }

        void Filter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Filter")
                RefreshList();
        }

        void List_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ListView")
                RefreshList();
        }

        void RefreshList()
        {
            // Before the view is initialized nothing is refreshed or raised.
            if (List != null && List.ListViewInitialized)
            {
                List.Refresh(Filter);
                OnPropertyChanged("ListView");
            }
        }

        protected override void OnModelChanged(object oldValue)
        {
            base.OnModelChanged(oldValue);
            // Unsubscribing the old list means only the current list's view changes trigger
            // refreshes.
            if (oldValue is ListViewModel oldList) oldList.PropertyChanged -= List_PropertyChanged;
            if (List != null) List.PropertyChanged += List_PropertyChanged;
            RefreshList();
        }

        public IEnumerator<object> GetEnumerator()
        {
            var view = ListView;
            // With no list, or a list without a view, enumeration yields nothing.
            return (view == null ? Enumerable.Empty<object>() : view.Cast<object>()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
