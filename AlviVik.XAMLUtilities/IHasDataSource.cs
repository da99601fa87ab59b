/*
 * Object with change notification that exposes its IDataSource store.
 */
using System.ComponentModel;

namespace AlviVik.XAMLUtilities {
  public interface IHasDataSource : INotifyPropertyChanged {
    IDataSource PropertyChangedStore { get; }
  }
}
