/*
 * Wraps objects in a typed WeakReference subclass whose hash code is taken from the target when
 * set, and whose equality compares current targets, so two references to one object hash and
 * compare alike.
 */
using System;

namespace AlviVik.XAMLUtilities {
  public static class WeakReferenceHelpers {
    /// <summary>
    /// An argument that already is a WeakReference is returned as is instead of being wrapped
    /// again.
    /// </summary>
    public static WeakReference ToWeakReference(this object target) {
      var reference = target as WeakReference;
      if (reference != null) { return reference; }
      return new WeakReference<object>(target);
    }

    public static WeakReference ToWeakReference<TTargetType>(this TTargetType target) where TTargetType : class {
      return new WeakReference<TTargetType>(target);
    }
  }

  public class WeakReference<TTargetType> : WeakReference, IWeakReference where TTargetType : class {
    /// <summary>
    /// Set in the constructor and the Target setter only, so it stays fixed after the target is
    /// collected and base.Target reads null.
    /// </summary>
    private int hashCode;

    public WeakReference(TTargetType target)
      : base(target) {
      hashCode = target.GetHashCode();
    }

    public new TTargetType Target {
      get { return base.Target as TTargetType; }
      set {
        base.Target = value;
        hashCode = value == null ? 0 : value.GetHashCode();
      }
    }

    public override int GetHashCode() {
      return hashCode;
    }

    /// <summary>
    /// Accepts any IWeakReference and compares current targets with object.Equals; two references
    /// whose targets are both gone compare equal, as both read null.
    /// </summary>
    public override bool Equals(object obj) {
      if (ReferenceEquals(this, obj)) { return true; }
      var other = obj as IWeakReference;
      if (other == null) { return false; }
      object thisTarget = this.Target;
      object otherTarget = other.Target;
      return object.Equals(thisTarget, otherTarget);
    }
  }
}
