/*
 * Pooled object stored under a settable key of type TKey.
 */
namespace AlviVik.XAMLUtilities {
  public interface IPooledObject<TKey> {
    TKey Key { get; set; }
  }
}
