/*
 * Supplies a binding for a property path, given the previous binding.
 */
using System.Windows;
using System.Windows.Data;

namespace AlviVik.XAMLUtilities {
  public interface ICustomizeBindings {
    BindingBase GetBinding(string path, BindingBase lastBinding);
  }
}
