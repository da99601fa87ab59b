/*
 * Extends ListViewModel with one extra object to be shown alongside the list and the Dock side it
 * is placed on. Both are plain properties with change support through their static descriptors,
 * and the class adds no logic of its own.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace AlviVik.XAMLUtilities
{
  public class ListViewModelWithEmbeddedObject : ListViewModel
  {
    public ListViewModelWithEmbeddedObject(string name, System.Collections.IEnumerable list) :base(name, list){}
    public ListViewModelWithEmbeddedObject(System.Collections.IEnumerable items) : base(items){}

    /// <summary>
    /// The backing field starts as Dock.Left, the zero value of the Dock enum.
    /// </summary>
    public System.Windows.Controls.Dock EmbeddedPosition
    {
      get { return EmbeddedPositionProperty.GetPropertyValue<System.Windows.Controls.Dock>(this, ref _EmbeddedPosition); }
      set { EmbeddedPositionProperty.UpdatePropertyValue<System.Windows.Controls.Dock>(this, ref _EmbeddedPosition, value); }
    }
    public static PropertyUpdatePropertyData EmbeddedPositionProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ListViewModelWithEmbeddedObject), "EmbeddedPosition"); private System.Windows.Controls.Dock _EmbeddedPosition;

    /// <summary>
    /// Typed as object, so any content can be embedded; the class puts no limit on it.
    /// </summary>
    public object EmbeddedObject 
    { 
      get { return EmbeddedObjectProperty.GetPropertyValue<object>(this, ref _EmbeddedObject); } 
      set{EmbeddedObjectProperty.UpdatePropertyValue<object>(this, ref _EmbeddedObject, value);} 
    }
    public static PropertyUpdatePropertyData EmbeddedObjectProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ListViewModelWithEmbeddedObject), "EmbeddedObject"); private object _EmbeddedObject;
  }
}
