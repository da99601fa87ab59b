using System;
using System.Collections;
using System.Windows.Controls;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// Used to provide column settings for a grid view
    /// </summary>
    public class GridViewModel : ListViewModel, ISettingsObject
    {
        public GridViewModel() : base() { }
        public GridViewModel(string name) : base(name) { }
        public GridViewModel(string name, IEnumerable list) : base(name, list) { }
        public GridViewModel(IEnumerable items) : base(items) { }

        private Func<GridView> _CreateGridView;

        public static PropertyUpdatePropertyData CreateGridViewProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(GridViewModel), "CreateGridView");

        private string _SettingName;

        public static PropertyUpdatePropertyData SettingNameProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(GridViewModel), "SettingName");

        /// <summary>
        /// This hooks ListView changes to OnCreateGridViewChanged, so a newly created collection
        /// view also gets sortable-header initialization.
        /// </summary>
        static GridViewModel()
        {
            ListViewProperty.AddPropertyStores(typeof(GridViewModel),
                new CallOnChangedMethodAttribute() { MethodName = nameof(OnCreateGridViewChanged) });
        }

        /// <summary>
        /// Used to create a grid view. 
        /// </summary>
        [CallOnChangedMethod]
        public Func<GridView> CreateGridView
        {
            get { return CreateGridViewProperty.GetPropertyValue(this, ref _CreateGridView); }
            set { CreateGridViewProperty.UpdatePropertyValue(this, ref _CreateGridView, value); }
        }

        /// <summary>
        /// This runs on changes to ListView, CreateGridView and SettingName, and when View attaches
        /// a grid view. The shown grid view and ListView are both needed before it does anything.
        /// </summary>
        protected void OnCreateGridViewChanged()
        {
            // Have to do the initialize from this class because there's nowhere else we can subscribe to property updates
            if (ListViewInitialized && shownGridView != null)
            {
                // The grid view last attached by View, so the displayed headers are the ones set up.
                SortableListViewResources.InitializeView(shownGridView, ListView);
            }
        }

        private GridView shownGridView;

        /// <summary>
        /// Returns the GridView
        /// </summary>
        public override ItemsControl View
        {
            get
            {
                var listView = base.View;
                // Columns are applied only when the creator produced a ListView. Other
                // ItemsControls are returned unchanged.
                if (listView is ListView && CreateGridView != null)
                {
                    (listView as ListView).View = shownGridView = GetGridView();
                    OnCreateGridViewChanged();
                }
                return listView;
            }
        }

        /// <summary>
        /// Creates the initial grid view
        /// </summary>
        private GridView GetGridView()
        {
            GridView gridView = CreateGridView();
            // GridViewSettings.SettingName appends ".Columns" to the owner's name and ignores what
            // is assigned here.
            ViewModel.SetHonoraryViewModel(gridView, new GridViewSettings() { Owner = this, SettingName = $"{SettingName}.Columns" });
            return gridView;
        }

        /// <summary>
        /// The name to track these settings by
        /// </summary>
        [CallOnChangedMethod(MethodName=nameof(OnCreateGridViewChanged))]
        public string SettingName
        {
            get { return SettingNameProperty.GetPropertyValue(this, ref _SettingName); }
            set { SettingNameProperty.UpdatePropertyValue(this, ref _SettingName, value); }
        }
    }
}
