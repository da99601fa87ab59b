/*
 * Application view model exposing a Save operation and an InfoView.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlviVik.XAMLUtilities {
  public interface IApplicationViewModel {
    void Save();
    InfoView InfoView { get; }
  }
}
