/*
 * Command with name, icon, description, change notification, a CanExecuteChanged trigger and a
 * CloneParameter flag.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace AlviVik.XAMLUtilities {
  public interface INamedCommand : ICommand, INamedObject, IHasIcon, INotifyPropertyChanged {
    string Description { get; set; }

    void FireCanExecuteChanged();

    bool CloneParameter { get; set; }
  }
}
