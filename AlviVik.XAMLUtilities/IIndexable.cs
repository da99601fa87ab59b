/*
 * Object with a body-loaded flag and a link to an owning IIndexable.
 */
namespace AlviVik.XAMLUtilities {
  public interface IIndexable {
    bool IsBodyLoaded { get; set; }
    IIndexable OwningIndexable { get; set; }
  }
}
