/*
 * Object with a settable string view ID.
 */
namespace AlviVik.XAMLUtilities {
  public interface IViewID {
    string ViewID { get; set; }
  }
}
