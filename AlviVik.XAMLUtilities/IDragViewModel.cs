/*
 * Drag source that checks and performs insertion into a ListViewModel at an index.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlviVik.XAMLUtilities {
  public interface IDragViewModel {
    bool Insert(ListViewModel targetList, int index);
    bool CanInsert(ListViewModel targetList);
  }
}
