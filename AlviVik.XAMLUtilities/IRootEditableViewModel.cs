/*
 * Root editable view model with commit and revert, an edit state per transaction command, an edit
 * host, the object being edited and an IsEditing flag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Xps;
using System.Windows.Xps.Serialization;
using System.Windows.Xps.Packaging;
using System.Windows.Automation.Peers;

namespace AlviVik.XAMLUtilities {
  public interface IRootEditableViewModel : IEditableViewModel {
    IHaveState GetEditState(ITransactionCommand command);
    IHaveState GetEditHost();

    void CommitChanges();
    void RevertChanges();

    IRootEditableViewModel ThingToEdit { get; set; }
    bool IsEditing { get; }
  }
}
