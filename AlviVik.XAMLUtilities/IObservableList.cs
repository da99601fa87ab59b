/*
 * Observable list with change notification that can refresh one item or all items, and filter an
 * item.
 */
using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

namespace AlviVik.XAMLUtilities {
  public interface IObservableList : IList, INotifyCollectionChanged, INotifyPropertyChanged {
    void RefreshItem(object item);

    void Refresh();

    object FilterItem(object item);
  }
}
