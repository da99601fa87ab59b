/*
 * View model that turns a SummaryOptions value into a sequence of flow-document Block elements for
 * a summary.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Xps;
using System.Windows.Xps.Serialization;
using System.Windows.Xps.Packaging;
using System.Windows.Automation.Peers;
using System.Windows.Documents;

namespace AlviVik.XAMLUtilities {
  public interface ICreateSummary : IViewModel {
    IEnumerable<Block> CreateSummary(SummaryOptions options);
  }
}
