using System.Windows;

namespace AlviVik.XAMLUtilities {
  /// <summary>
  /// Ownership context of an element: view models created for its content are owned by its
  /// DataContext (or the element itself), and its inherited ViewModel.Factory is used.
  /// </summary>
  public class DependencyObjectViewModelOwnershipContext : IViewModelOwnershipContext {
    private readonly UIElement element;

    public DependencyObjectViewModelOwnershipContext(UIElement element) {
      this.element = element;
    }

    public static DependencyObjectViewModelOwnershipContext Get(UIElement element) {
      return new DependencyObjectViewModelOwnershipContext(element);
    }

    public void AssignOwnership(IOwnedObject viewModel) {
      viewModel.Owner = (element as FrameworkElement)?.DataContext ?? element;
    }

    public IViewModelFactory GetFactory() {
      return element.GetFactory();
    }
  }
}
