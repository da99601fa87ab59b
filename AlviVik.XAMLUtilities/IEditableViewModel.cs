/*
 * Wrapper view model with info support that exposes its editable components as a sequence and can
 * clear them.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Xps;
using System.Windows.Xps.Serialization;
using System.Windows.Xps.Packaging;
using System.Windows.Automation.Peers;

namespace AlviVik.XAMLUtilities {
  public interface IEditableViewModel : IWrapperViewModel, IViewModel, ISupportInfo {
    IEnumerable<object> EditableComponents { get; }

    void ClearEditableComponents();
  }
}
