/*
 * Object that holds a settable reference to a list that contains it.
 */
using System.Collections;

namespace AlviVik.XAMLUtilities {
  public interface IListedObject {
    IList ParentList { get; set; }
  }
}
