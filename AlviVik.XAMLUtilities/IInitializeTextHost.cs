/*
 * Initializes a host Section from summary options and returns a Section.
 */
using System.Windows.Documents;

namespace AlviVik.XAMLUtilities {
  public interface IInitializeTextHost {
    Section InitializeHost(Section host, SummaryOptions options);
  }
}
