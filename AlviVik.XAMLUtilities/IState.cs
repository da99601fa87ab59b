/*
 * Screen state with a header, a change-state command view, preload and loading flag, activation
 * hooks, and close confirmation that can set a save choice by reference.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace AlviVik.XAMLUtilities {
  public interface IState : INotifyPropertyChanged {
    string StateHeader { get; }
    CommandView ChangeState { get; }
    void PreLoad();
    bool Loading { get;  }
    bool ConfirmClose(ref bool? save);

    void OnStateActivate();
    void OnStateDeactivate();
  }
}
