/*
 * Wraps a list model with a GridSplitterView so the list and a summary preview share a split
 * layout. Setting SettingName passes derived names to the wrapped model and to the splitter.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace AlviVik.XAMLUtilities
{
  public class ListViewModelWithSummaryPreview : ListViewModelWrapper, ISettingsObject
  {
    public ListViewModelWithSummaryPreview(IHaveState model):base(model)
    {
    }
    [LazyAttribute]
    [OwnedObject]
    public GridSplitterView SplitterView 
    { 
      get { return SplitterViewProperty.GetPropertyValue<GridSplitterView>(this, ref _SplitterView); } 
      set{SplitterViewProperty.UpdatePropertyValue<GridSplitterView>(this, ref _SplitterView, value);} 
    }
    public static PropertyUpdatePropertyData SplitterViewProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ListViewModelWithSummaryPreview), "SplitterView"); private GridSplitterView _SplitterView;

    string settingName;
    public string SettingName
    {
      get
      {
        return settingName;
      }
      set
      {
        // Example: "Orders" names the model "Orders.List", but only if it implements
        // ISettingsObject. It names the splitter "Orders.Splitter", which GridSplitterView extends
        // to "Orders.Splitter.FirstColumn" and "Orders.Splitter.SecondColumn".
        settingName = value;
        ISettingsObject model = Model as ISettingsObject;
        if (model != null)
        {
          model.SettingName = string.Format("{0}.List", value);
        }
        SplitterView.SettingName = string.Format("{0}.Splitter", value);
      }
    }

  }
}
