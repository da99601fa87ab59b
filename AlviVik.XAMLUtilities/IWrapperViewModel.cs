/*
 * View model wrapping a settable model, able to create a new model and test whether it can wrap a
 * given one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Xps;
using System.Windows.Xps.Serialization;
using System.Windows.Xps.Packaging;
using System.Windows.Automation.Peers;

namespace AlviVik.XAMLUtilities {
  public interface IWrapperViewModel : IViewModelOwnershipContext, IViewModel {
    object Model { get; set; }
    object CreateNewModel();

    bool CanWrapModel(object model);
  }
}
