/*
 * Exposes the IHaveState object that serves as state tracker.
 */
namespace AlviVik.XAMLUtilities {
  public interface IHaveStateTracker {
    IHaveState StateTracker { get; }
  }
}
