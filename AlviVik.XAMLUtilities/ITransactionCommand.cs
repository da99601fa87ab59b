/*
 * Named command wrapping an action command, with a CreateCopy flag.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlviVik.XAMLUtilities {
  public interface ITransactionCommand : INamedCommand {
    INamedCommand ActionCommand { get; set; }

    bool CreateCopy { get; }
  }
}
