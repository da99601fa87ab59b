/*
 * Opens named streams by file mode, access and an official-copy flag; the wrapper variant sits
 * over a settable base source.
 */
using System.IO;
using System.Windows;

namespace AlviVik.XAMLUtilities {
  public interface IStreamSource {

    Stream Open(string streamName, bool useOfficial, FileMode fileMode, FileAccess fileAccess);
  }

  public interface IWrapperStreamSource : IStreamSource {
    IStreamSource BaseStreamSource { get; set; }
  }
}
