/*
 * Holds the layout settings for a grid split into two columns, each a GridColumnView, and gives
 * both a name under one shared setting name. Setting SettingName stores the value and passes a
 * derived name to each column, so the columns' own settings are stored under a path built from
 * this object's name.
 */
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace AlviVik.XAMLUtilities
{
  public class GridSplitterView: ViewModelBase, ISettingsObject
  {
    [OwnedObject]
    [LazyAttribute]
    [NameObject]
    public GridColumnView FirstColumn 
    { 
      get { return FirstColumnProperty.GetPropertyValue<GridColumnView>(this, ref _FirstColumn); } 
      set{FirstColumnProperty.UpdatePropertyValue<GridColumnView>(this, ref _FirstColumn, value);} 
    }
    /// <summary>
    /// The static descriptor is looked up once per type and property name; the getter and setter
    /// pass the backing field to it by reference, so it reads and writes that field.
    /// </summary>
    public static PropertyUpdatePropertyData FirstColumnProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(GridSplitterView), "FirstColumn"); private GridColumnView _FirstColumn;

    [OwnedObject]
    [NameObject]
    [LazyAttribute]
    public GridColumnView SecondColumn 
    { 
      get { return SecondColumnProperty.GetPropertyValue<GridColumnView>(this, ref _SecondColumn); } 
      set{SecondColumnProperty.UpdatePropertyValue<GridColumnView>(this, ref _SecondColumn, value);} 
    }
    public static PropertyUpdatePropertyData SecondColumnProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(GridSplitterView), "SecondColumn"); private GridColumnView _SecondColumn;

    string settingName;
    public string SettingName
    {
      get
      {
        return settingName;
      }
      set
      {
        // Example: the value "Main" gives the columns the names "Main.FirstColumn" and
        // "Main.SecondColumn". The columns are read through their property getters.
        settingName = value;
        FirstColumn.SettingName = string.Format("{0}.{1}", value, "FirstColumn");
        SecondColumn.SettingName = string.Format("{0}.{1}", value, "SecondColumn");
      }
    }
  }
}
