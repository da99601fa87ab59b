/*
 * A tree node built from WPF CollectionViewGroup groups, with nested TreeGroup nodes for subgroups
 * and plain items at the leaves. Update reconciles Items with new input and matches subgroups by
 * name, so existing nodes and their expansion state are reused. AllVisibleElements flattens the
 * leaves under expanded nodes. ExpandChildrenIfSingle opens a chain of single subgroups. ViewID is
 * passed on to every subgroup that Update creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Windows.Data;
using System.Windows;
using System.Xml.Serialization;

namespace AlviVik.XAMLUtilities
{
  public class TreeGroup : BaseOwnedObject, INamedObject, IViewModel, IViewID
  {
    public bool IsExpanded 
    { 
      get { return IsExpandedProperty.GetPropertyValue<bool>(this, ref _IsExpanded); } 
      set{IsExpandedProperty.UpdatePropertyValue<bool>(this, ref _IsExpanded, value);} 
    }
    public static PropertyUpdatePropertyData IsExpandedProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(TreeGroup), "IsExpanded"); private bool _IsExpanded;

    public TreeGroup(string name, IEnumerable<object> items, bool expanded, string viewID="TreeGroup")
    {
      Name = name;
      // ViewID is set first, because Update passes it on to new subgroups.
      ViewID = viewID;
      Update(items, expanded);
      // IsExpanded is set after Update; the same flag is also used as the expansion state of
      // subgroups created during Update.
      IsExpanded = expanded;
    }

    public string Name 
    { 
      get { return NameProperty.GetPropertyValue<string>(this, ref _Name); } 
      set{NameProperty.UpdatePropertyValue<string>(this, ref _Name, value);} 
    }
    public static PropertyUpdatePropertyData NameProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(TreeGroup), "Name"); private string _Name;

    [LazyAttribute]
    public ObservableList<object> Items
    { 
      get { return ItemsProperty.GetPropertyValue<ObservableList<object>>(this, ref _Items); } 
      set{ItemsProperty.UpdatePropertyValue<ObservableList<object>>(this, ref _Items, value);} 
    }
    public static PropertyUpdatePropertyData ItemsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(TreeGroup), "Items"); private ObservableList<object> _Items;

    /// <summary>
    /// If the input holds any CollectionViewGroup, only the groups are used and other items in it
    /// are ignored.
    /// </summary>
    public void Update(IEnumerable<object> new_items, bool expand_new_groups)
    {
      IEnumerable<CollectionViewGroup> cvgs = new_items.OfType<CollectionViewGroup>();

      if(cvgs.Count() > 0)
      {
        // The lambdas are, in order: a match test (an existing TreeGroup whose name equals the
        // group name as strings), a factory for a new subgroup that carries this ViewID, an update
        // that recurses into a matched subgroup, and a key taken from the name.
        Items.Update(cvgs,
          (tg, cvg) => { return (tg is TreeGroup) ? tg.GetName().ToStringSafe() == cvg.Name.ToStringSafe() : false; },
          cvg => { return new TreeGroup(cvg.Name.ToStringSafe(), cvg.Items, expand_new_groups, this.ViewID); },
          (tg, cvg) => { ((TreeGroup)tg).Update(cvg.Items, expand_new_groups); },
          (tg) => { return tg.GetName().ToStringSafe(); });
      }
      else
      {
        // Without groups, the plain items are reconciled with each object's name as the key.
        Items.Update(new_items, (o) => { return o.GetName().ToStringSafe(); });
      }
    }

    /// <summary>
    /// Yields leaf items depth-first; subgroups themselves are never yielded. A collapsed node
    /// yields nothing, even from expanded subgroups. Example: expanded A holding item x and
    /// collapsed subgroup B holding y yields only x.
    /// </summary>
    internal IEnumerable<object> AllVisibleElements()
    {
      if(IsExpanded)
      {
        foreach (object i in Items)
        {
          TreeGroup tg = i as TreeGroup;
          if (tg != null)
          {
            foreach (object c in tg.AllVisibleElements())
            {
              yield return c;
            }
          }
          else
          {
            yield return i;
          }
        }
      }
    }

    /// <summary>
    /// Expands this node, then recurses only while exactly one child is a TreeGroup; plain items
    /// are not counted. Example: A→B→(C, D) expands A and B but neither C nor D.
    /// </summary>
    internal void ExpandChildrenIfSingle()
    {
      IsExpanded = true;

      IEnumerable<TreeGroup> children = Items.OfType<TreeGroup>();
      if (children.Count() == 1)
      {
        children.First().ExpandChildrenIfSingle();
      }
    }

    public string ViewID
    { 
      get { return ViewIDProperty.GetPropertyValue<string>(this, ref _ViewID); } 
      set{ViewIDProperty.UpdatePropertyValue<string>(this, ref _ViewID, value);} 
    }
    public static PropertyUpdatePropertyData ViewIDProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(TreeGroup), "ViewID"); private string _ViewID;

    /// <summary>
    /// Groups support neither dragging nor file drops; both members throw NotSupportedException.
    /// </summary>
    public object DragModel
    {
      get { throw new NotSupportedException(); }
    }

    public void AcceptFileDrop(string[] fileNames)
    {
      throw new NotSupportedException();
    }
  }
}
