/*
 * Property store with change notification: updates a field by reference, reports its owner and
 * raises PropertyChanged.
 */
using System.ComponentModel;

namespace AlviVik.XAMLUtilities {
  public interface IDataSource : INotifyPropertyChanged {
    bool UpdatePropertyValue<TOwnerType, TValueType>(string propertyName, ref TValueType currentValue, TValueType newValue);
    object DataSourceOwner { get; }
    void OnPropertyChanged(string propertyName);
  }
}
