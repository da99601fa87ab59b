/*
 * Object exposing a read-only text description.
 */
namespace AlviVik.XAMLUtilities {
  public interface IDescribedObject {
    string Description { get; }
  }
}
