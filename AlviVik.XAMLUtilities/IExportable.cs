/*
 * Exportable object with a file export method and default name and extension.
 */
namespace AlviVik.XAMLUtilities {
  public interface IExportable {
    void Export(string filename);

    string DefaultFilename { get; }

    string DefaultExtension { get; }
  }
}
