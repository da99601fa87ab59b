/*
 * Resolves information content for an object and shows it. GetInfoObject first asks
 * GetInfoDocument for an RTF resource keyed by the object's view id. When none exists, it falls
 * back to the object's ISupportInfo.InfoObject. ShowObject clears Model and sets the resolved
 * object only when the dispatcher is idle. InfoResourceManager is shared static state; without it
 * no document is found and ShowObject does nothing.
 */
using System;
using System.Xml.Serialization;
using System.Windows;

namespace AlviVik.XAMLUtilities
{
  public class InfoView : TemplateViewBase, IDescribedObject
  {
    public InfoView()
    {
      Name = "Information";

      Icon = new IconView(InfoViewIconKey);
    }

    /// <summary>
    /// Key of the information icon resource, used for the IconView created in the constructor.
    /// </summary>
    public static ResourceKey InfoViewIconKey = new ComponentResourceKey(typeof(InfoView), 0);

    [LazyAttribute]
    [OwnedObject]
    public ShowInfoCommand ShowInfoCommand
    {
      get { return ShowInfoCommandProperty.GetPropertyValue<ShowInfoCommand>(this, ref _ShowInfoCommand); }
      set { ShowInfoCommandProperty.UpdatePropertyValue<ShowInfoCommand>(this, ref _ShowInfoCommand, value); }
    }
    public static PropertyUpdatePropertyData ShowInfoCommandProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(InfoView), "ShowInfoCommand"); private ShowInfoCommand _ShowInfoCommand;

    /// <summary>
    /// Does nothing when there is no resource manager, the model is null, or no info object can be
    /// resolved.
    /// </summary>
    public void ShowObject(object model)
    {
      if (InfoResourceManager != null && model != null)
      {
        object new_model = GetInfoObject(model);
        if (new_model != null)
        {
          Model = null;

          // Delay changing the Model so the UI has time to update
          System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() =>
          {
            Model = new_model;
          }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }
      }
    }

    /// <summary>
    /// The ISupportInfo fallback applies only to models that also implement IViewModel.
    /// </summary>
    public static object GetInfoObject(object model)
    {
      object return_value = null;

      IViewModel ivm = model as IViewModel;
      return_value = GetInfoDocument(model, null);

      if (return_value == null)
      {
        ISupportInfo isi = ivm as ISupportInfo;
        if (isi != null)
        {
          if (isi.InfoObject is Type)
          {
            // Never echo back a class object
            return isi;
          }
          else if (isi.InfoObject is string)
          {
            // A string InfoObject is used as the ViewID of a new InfoView that wraps the model.
            return new InfoView { Model = isi, ViewID = isi.InfoObject as string };
          }
          else if (isi.InfoObject == EditableViewModel.UseThisPlaceholder)
          {
            return isi;
          }
          else
          {
            // Any other InfoObject, including null, is returned as it is.
            return isi.InfoObject;
          }
        }
      }

      return return_value;
    }

    public static System.Resources.ResourceManager InfoResourceManager;
    /// <summary>
    /// The view id comes from, in order: an IViewModel's ViewID, the model itself when it is a
    /// string, otherwise the type name. A Type model uses its own Name, not the name of its runtime
    /// type. Example: a model of class Order with category "Details" gives the key "Order_Details";
    /// a string "Help" with no category gives "Help".
    /// </summary>
    public static RtfView GetInfoDocument(object model, string category)
    {
      IViewModel ivm = model as IViewModel;
      string view_id = null;

      if(ivm != null)
      {
        view_id = ivm.ViewID;
      }
      if (model is string)
      {
        view_id = (string)model;
      }

      if (view_id == null && model != null)
      {
        Type t = model as Type;
        if (t == null)
        {
          t = model.GetType();
        }
        view_id = t.Name;
      }

      if (category != null)
      {
        view_id = view_id + "_" + category;
      }

      // A view is returned only when the resource manager holds an object under the key; otherwise
      // the result is null.
      if (InfoResourceManager != null && InfoResourceManager.GetObject(view_id) != null)
      {
        return new ResourceRtfView() { ResourceManager = InfoResourceManager, ResourceName = view_id };
      }

      return null;
    }

    public string Description
    {
      get { return "View Information"; }
    }
  }
}
