/*
 * Destination exposing an untyped list of items.
 */
using System.Collections;

namespace AlviVik.XAMLUtilities {
  public interface IRtfDestination {
    IList Items { get; }
  }
}
