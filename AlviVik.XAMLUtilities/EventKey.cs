using System;
using System.Linq;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Identifies one event subscription by its values, compared by value. A weak key holds its
	/// reference values through weak references (strings, value types and null stay as they are),
	/// so it does not keep the subscribers alive.
	/// </summary>
	public sealed class EventKey : IEquatable<EventKey>
	{
		private readonly object[] values;
		private readonly int hashCode;

		public EventKey(bool weak, params object[] values)
		{
			Weak = weak;
			this.values = weak ? values.Select(v => v == null || v is string || v.GetType().IsValueType ? v : v.ToWeakReference()).ToArray() : (object[])values.Clone();
			hashCode = 17;
			foreach (object v in this.values)
				hashCode = hashCode * 31 + (v == null ? 0 : v.GetHashCode());
		}

		public bool Weak { get; private set; }

		public bool IsAlive
		{
			get { return !Weak || values.All(v => !(v is IWeakReference) || ((IWeakReference)v).IsAlive); }
		}

		/// <summary>
		/// The value at the index (unwrapped), or default when it is missing, collected or of
		/// another type.
		/// </summary>
		public T GetValue<T>(int index)
		{
			if (index < 0 || index >= values.Length)
				return default(T);
			object value = values[index];
			var reference = value as IWeakReference;
			if (reference != null)
				value = reference.Target;
			return value is T ? (T)value : default(T);
		}

		public bool Equals(EventKey other)
		{
			if (ReferenceEquals(this, other))
				return true;
			if (other == null || other.Weak != Weak || other.hashCode != hashCode || other.values.Length != values.Length)
				return false;
			for (int i = 0; i < values.Length; i++)
				if (!Equals(values[i], other.values[i]))
					return false;
			return true;
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as EventKey);
		}

		public override int GetHashCode()
		{
			return hashCode;
		}
	}
}
