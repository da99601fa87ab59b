using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Data;

namespace AlviVik.XAMLUtilities {
  /// <summary>
  /// Wraps a dragged item together with where it came from, so a drop can tell a move within one
  /// list from a copy.
  /// </summary>
  public class DraggableViewModel : ViewModelBase, ICloneable {

    private int originalIndex;
    /// <summary>
    /// Index where this item was dragged from.
    /// </summary>
    public int OriginalIndex {
      get { return originalIndex; }
      set { this.UpdatePropertyValue(nameof(OriginalIndex), ref originalIndex, value); }
    }

    private IWrapperViewModel originalItem;
    /// <summary>
    /// Item that was dragged.
    /// </summary>
    public IWrapperViewModel OriginalItem {
      get { return originalItem; }
      set { this.UpdatePropertyValue(nameof(OriginalItem), ref originalItem, value); }
    }

    private System.Windows.Controls.ItemsControl sourceList;
    /// <summary>
    /// List where this item was dragged from.
    /// </summary>
    public System.Windows.Controls.ItemsControl SourceList {
      get { return sourceList; }
      set { this.UpdatePropertyValue(nameof(SourceList), ref sourceList, value); }
    }

    protected override void OnModelChanged(object oldValue) {
      base.OnModelChanged(oldValue);
      // A cleared Model means the content moved to a drop target, so the original entry is removed
      // from the view at OriginalIndex of SourceList.
      if (OriginalItem != null && Model == null) {
        // We're done with the Model, so just remove it
        ((ListCollectionView)SourceList.ItemsSource).RemoveAt(OriginalIndex);
      }
    }

    /// <summary>
    /// The clone is the original item's clone, not a wrapper.
    /// </summary>
    public override object Clone() {
      // Cloning a draggable will clone the underlying item
      return ListHelpers.Clone(OriginalItem);
    }
  }
}
