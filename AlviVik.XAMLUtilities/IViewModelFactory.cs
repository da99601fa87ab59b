/*
 * Factory that decides whether a model already is a view model or creates one, plus the ownership
 * context that supplies a factory and assigns owners.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlviVik.XAMLUtilities {
  public interface IViewModelFactory {
    bool IsViewModel(object model, IViewModelOwnershipContext context);

    object CreateViewModel(object model, IViewModelOwnershipContext context);
  }

  public interface IViewModelOwnershipContext {
    void AssignOwnership(IOwnedObject viewModel);

    IViewModelFactory GetFactory();
  }
}
