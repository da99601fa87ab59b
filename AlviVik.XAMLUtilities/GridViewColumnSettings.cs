/*
 * Keeps a WPF GridViewColumn and a settings object in step for width and sort direction.
 * AttachToModel binds the column's Width to this object's Width, re-evaluates SortDirection and
 * starts listening to the column's sort direction and ActualWidth. Changes on the column flow
 * back: ActualWidth is copied into Width, and the column's sort direction into SortDirection. A
 * new SortDirection set here sorts the owning list view through SortableListViewResources.
 * DetachFromModel removes the binding and both listeners before calling the base class.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Xml;
using System.Xml.Serialization;


namespace AlviVik.XAMLUtilities
{
  public class GridViewColumnSettings : ViewModelBase<GridViewColumn, GridViewSettings>, ISettingsObject
  {
    [CallUpdateMethod]
    [XmlAttribute]
    [SettingProperty]
    [CallOnChangedMethod]
    public double? Width 
    { 
      get { return WidthProperty.GetPropertyValue<double?>(this, ref _Width); } 
      set{WidthProperty.UpdatePropertyValue<double?>(this, ref _Width, value);} 
    }
    public static PropertyUpdatePropertyData WidthProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(GridViewColumnSettings), "Width"); private double? _Width;
    /// <summary>
    /// Assigns Width to itself, so the current value passes through the property's update path
    /// again.
    /// </summary>
    protected void UpdateWidth()
    {
      Width = Width;
    }
    /// <summary>
    /// Only a non-null width is written to the column; null leaves the column's width unchanged.
    /// Example: Width 120.0 sets Model.Width to 120.
    /// </summary>
    protected void OnWidthChanged()
    {
      if(Width != null)
      {
        Model.Width = Width.Value;
      }
    }

    /// <summary>
    /// Standard accessors for the attached BindableSortDirectionValue property declared below.
    /// </summary>
    public static BindableValue GetBindableSortDirectionValue(DependencyObject obj) 
    { 
      return (BindableValue)obj.GetValue(BindableSortDirectionValueProperty); 
    }
    public static void SetBindableSortDirectionValue(DependencyObject obj, BindableValue value) 
    { 
      obj.SetValue(BindableSortDirectionValueProperty, value); 
    }

    /// <summary>
    /// Registered as an attached property owned by this class, with a null default and no change
    /// callback.
    /// </summary>
    public static readonly DependencyProperty BindableSortDirectionValueProperty = DependencyProperty.RegisterAttached("BindableSortDirectionValue", typeof(BindableValue), typeof(GridViewColumnSettings), new UIPropertyMetadata((PropertyChangedCallback)null)); 

    [CallOnChangedMethod]
    [SettingProperty]
    [XmlAttribute]
    [CallUpdateMethod]
    public ListSortDirection? SortDirection 
    { 
      get { return SortDirectionProperty.GetPropertyValue<ListSortDirection?>(this, ref _SortDirection); } 
      set{SortDirectionProperty.UpdatePropertyValue<ListSortDirection?>(this, ref _SortDirection, value);} 
    }
    public static PropertyUpdatePropertyData SortDirectionProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(GridViewColumnSettings), "SortDirection"); private ListSortDirection? _SortDirection;
    protected void UpdateSortDirection()
    {
      SortDirection = SortDirection;
    }
    /// <summary>
    /// Does nothing until the settings have an owner. The column's current sort direction is
    /// compared with the new one, so a change that came from the column through
    /// SortDirectionChanged, where both are equal, does not sort again. A null direction never
    /// triggers a sort.
    /// </summary>
    protected void OnSortDirectionChanged()
    {
      if(Owner != null)
      {
        ListSortDirection? oldvalue = SortableListViewResources.GetSortDirection(Model);
        ListSortDirection? newvalue = SortDirection;
        if(oldvalue != newvalue)
        {
          if(SortDirection != null)
          {
            SortableListViewResources.SortByColumn(Owner.Model, Owner.Owner.ListView, Model, SortDirection);
          }
        }
      }
    }

    /// <summary>
    /// Unlike Width and SortDirection, this property carries no setting or XML attributes.
    /// </summary>
    public int OriginalPosition 
    { 
      get { return OriginalPositionProperty.GetPropertyValue<int>(this, ref _OriginalPosition); } 
      set{OriginalPositionProperty.UpdatePropertyValue<int>(this, ref _OriginalPosition, value);} 
    }
    public static PropertyUpdatePropertyData OriginalPositionProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(GridViewColumnSettings), "OriginalPosition"); private int _OriginalPosition;

    /// <summary>
    /// The base call comes first, so Model refers to the newly attached column for the binding and
    /// listeners set up after it.
    /// </summary>
    protected override void AttachToModel()
    {
      base.AttachToModel();
      BindingOperations.SetBinding(Model, GridViewColumn.WidthProperty, new Binding("Width") { Source = this });
      SortDirectionProperty.InvalidateProperty(this);
      BindableValue.EnableBoundPropertyChanged(Model, true, SortableListViewResources.SortDirectionProperty, null, new DependencyPropertyChangedEventHandler(SortDirectionChanged));
      // The EventKey identifies this listener; DetachFromModel builds a matching key to remove it.
      WeakEventHelpers.AddPropertyChangedListener(Model, new EventKey(false, this, Model), "ActualWidth", new EventListenerHandler<PropertyChangedEventArgs>(ActualWidthChanged));
    }
    /// <summary>
    /// Records the rendered width, so a width the user changes on the column is kept in Width.
    /// </summary>
    protected void ActualWidthChanged(object sender, EventKey key, EventArgs e)
    {
      Width = Model.ActualWidth;
    }
    /// <summary>
    /// Copies the column's attached sort direction into SortDirection; OnSortDirectionChanged then
    /// finds the values equal and does not sort.
    /// </summary>
    protected void SortDirectionChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      SortDirection = SortableListViewResources.GetSortDirection(Model);
    }
    /// <summary>
    /// The binding and listeners are removed before the base class detaches, the reverse order of
    /// AttachToModel.
    /// </summary>
    protected override void DetachFromModel(GridViewColumn oldValue)
    {
      BindingOperations.ClearBinding(oldValue, GridViewColumn.WidthProperty);
      WeakEventHelpers.RemovePropertyChangedListener(Model, new EventKey(false, this, oldValue), "ActualWidth");
      BindableValue.EnableBoundPropertyChanged(Model, false, SortableListViewResources.SortDirectionProperty, null, new DependencyPropertyChangedEventHandler(SortDirectionChanged));
      base.DetachFromModel(oldValue);
    }
    /// <summary>
    /// Excluded from XML serialization, unlike Width and SortDirection.
    /// </summary>
    [XmlIgnore]
    public string SettingName
    {
      get; set;
    }
  }
}
