/*
 * View model holding a current state, a command to change it, and a HostState flag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlviVik.XAMLUtilities {
  public interface IHaveState : IViewModel {
    object CurrentState { get; set; }

    ICommand ChangeStateCommand { get; }

    bool HostState { get; }
  }
}
