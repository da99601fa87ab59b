/*
 * Filter with change notification that yields an object predicate and can be cleared.
 */
using System;
using System.ComponentModel;

namespace AlviVik.XAMLUtilities {
  public interface IFilter : INotifyPropertyChanged {
    Predicate<object> GetFilter();

    void Clear();
  }
}
