/*
 * Copy operation that takes another object as its argument.
 */
namespace AlviVik.XAMLUtilities {
  public interface ICopyable {
    void Copy(object other);
  }
}
