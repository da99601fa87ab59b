/*
 * Model object with change notification and an IsOfficial flag.
 */
using System.ComponentModel;

namespace AlviVik.XAMLUtilities {
  public interface IStoredModelObject : INotifyPropertyChanged {
    bool IsOfficial { get; set; }
  }
}
