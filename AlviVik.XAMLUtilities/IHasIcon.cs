/*
 * Object carrying a settable icon of any type.
 */
namespace AlviVik.XAMLUtilities {
  public interface IHasIcon {
    object Icon { get; set; }
  }
}
