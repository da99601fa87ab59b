/*
 * Application-level state that is also a wrapper view model and ownership context, keeping an
 * observable list of states to close.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace AlviVik.XAMLUtilities {
  public interface IApplicationState : IState, IWrapperViewModel, IViewModelOwnershipContext, IHaveState, IViewModel, IViewID, IOwnedObject, INotifyPropertyChanged {
    ObservableList<IState> StatesToClose { get; }
  }
}
