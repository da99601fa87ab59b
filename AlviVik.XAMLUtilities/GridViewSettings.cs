using System;
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Linq;
using System.Windows.Threading;
using System.Xml.Serialization;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// Lets you serialize the order of columns
    /// </summary>
    public class GridViewSettings : ViewModelBase<GridView, GridViewModel>, ISettingsObject
    {
        [XmlIgnore]
        public string SettingName
        {
            // This is derived from the owner each time. The setter is empty so XML deserialization
            // and initializers can assign without effect.
            get { return Owner.SettingName + ".Columns"; }
            set { }
        }

        private ObservableList<GridViewColumnSettings> _Columns;

        public static PropertyUpdatePropertyData ColumnsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(GridViewSettings), "Columns");

        [Lazy, OwnedList]
        public ObservableList<GridViewColumnSettings> Columns
        {
            get { return ColumnsProperty.GetPropertyValue(this, ref _Columns); }
            set { ColumnsProperty.UpdatePropertyValue(this, ref _Columns, value); }
        }

        /// <summary>
        /// The display order of the columns. This string is a space separated list of integers which represent the position the column in the gridview should be displayed in.
        /// 
        /// If null, we assume the columns are displayed in the order they're set.
        /// </summary>
        private string _Order;

        public static PropertyUpdatePropertyData OrderProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(GridViewSettings), "Order");

        [SettingProperty]
        [CallUpdateMethod]
        [CallOnChangedMethod]
        public string Order
        {
            get { return OrderProperty.GetPropertyValue(this, ref _Order); }
            set { OrderProperty.UpdatePropertyValue(this, ref _Order, value); }
        }

        private bool updatingOrder = false;

        /// <summary>
        /// The flag stops Columns_CollectionChanged from rewriting Order while the columns are
        /// being rebuilt from it.
        /// </summary>
        protected void OnOrderChanged()
        {
            updatingOrder = true;
            /// Have to run this later to fix problems with gridview header being blank.
            Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    Model.Columns.Clear();
                    if (Order != null)
                    {
                        // Each number in Order is a column's original position. For example, "2 0
                        // 1" shows the third column first, then the first, then the second. Numbers
                        // outside Columns or repeated are skipped, and columns the stored order
                        // leaves out follow in their original order.
                        var order = Order.Split(' ').Select(s => NumberHelpers.TryParseInt32Invariant(s, -1)).Where(i => i >= 0 && i < Columns.Count).Distinct().ToList();
                        ListHelpers.AddRange(Model.Columns, order.Concat(Enumerable.Range(0, Columns.Count).Except(order)).Select(i => Columns[i].Model));
                    }
                    else
                    {
                        ListHelpers.AddRange(Model.Columns, Columns.Select(c => c.Model));
                    }
                }
                finally
                {
                    updatingOrder = false;
                }
            }));
        }

        /// <summary>
        /// Assigning Order to itself runs its update path again, which re-applies the stored order.
        /// </summary>
        protected void UpdateOrder()
        {
            Order = Order;
        }

        /// <summary>
        /// Columns must be rebuilt before Order is invalidated. Restoring the order looks columns
        /// up by original position in this list.
        /// </summary>
        protected override void AttachToModel()
        {
            base.AttachToModel();
            Columns.Clear();
            // Each column remembers its starting index as OriginalPosition and gets a setting name
            // suffixed with that index, such as "X.Columns.0".
            ListHelpers.AddRange(Columns, Model.Columns.Select((gvc, i) =>
            {
                GridViewColumnSettings result = new GridViewColumnSettings()
                {
                    OriginalPosition = i,
                    SettingName = $"{SettingName}.{i}",
                    Owner = this
                };
                ViewModel.SetHonoraryViewModel(gvc, result);
                return result;
            }));
            OrderProperty.InvalidateProperty(this);
            Model.Columns.CollectionChanged += Columns_CollectionChanged;
        }

        /// <summary>
        /// When the user drags a header, the new order is saved as original positions. Moving
        /// column 0 after column 1 of three gives "1 0 2".
        /// </summary>
        private void Columns_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (!updatingOrder)
            {
                Order = String.Join(" ", (from gvc in Model.Columns
                                          select ((GridViewColumnSettings)ViewModel.GetHonoraryViewModel(gvc)).OriginalPosition.ToString()).ToArray());
            }
        }

        /// <summary>
        /// This unhooks from the old GridView so it no longer writes Order, and clears each column
        /// setting's model reference.
        /// </summary>
        protected override void DetachFromModel(GridView oldValue)
        {
            foreach (var column in Columns)
            {
                column.Model = null;
            }
            oldValue.Columns.CollectionChanged -= Columns_CollectionChanged;
        }
    }
}
