/*
 * Settings object with a settable setting name.
 */
namespace AlviVik.XAMLUtilities {
  public interface ISettingsObject {
    string SettingName { get; set; }
  }
}
