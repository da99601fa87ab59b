/*
 * Owned view model with a view ID, a drag model and file drop handling.
 */
namespace AlviVik.XAMLUtilities {
  public interface IViewModel : IOwnedObject, IViewID {
    object DragModel { get; }

    void AcceptFileDrop(string[] fileNames);
  }
}
