/*
 * Observable list derived from a settable source list.
 */
namespace AlviVik.XAMLUtilities {
    public interface ITransformedList : IObservableList {
    IObservableList SourceList { get; set; }
  }
}
