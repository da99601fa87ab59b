/*
 * Non-generic view of a weak reference: its liveness and current target.
 */
namespace AlviVik.XAMLUtilities {
  public interface IWeakReference {
    bool IsAlive { get; }
    object Target { get; }
  }
}
