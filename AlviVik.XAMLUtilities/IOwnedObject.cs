/*
 * Object with change notification and a settable owner.
 */
using System.ComponentModel;

namespace AlviVik.XAMLUtilities {
  public interface IOwnedObject : INotifyPropertyChanged {
    object Owner { get; set; }
  }
}
