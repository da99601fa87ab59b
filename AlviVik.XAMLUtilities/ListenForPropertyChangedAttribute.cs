using System.Collections.Specialized;
using System.ComponentModel;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Follows PropertyChanged(PropertyName) of the property value (all properties when the name is
	/// empty) and calls &lt;Property&gt;_&lt;PropertyName&gt;Changed on the owner, with no
	/// arguments, (e) or (sender, e); the method is also called once for each new non-null value.
	/// </summary>
	public class ListenForPropertyChangedAttribute : PropertyStorageAttribute
	{
		public ListenForPropertyChangedAttribute()
		{
			Priority = 10;
		}

		public ListenForPropertyChangedAttribute(string propertyName)
			: this()
		{
			PropertyName = propertyName;
		}

		public string PropertyName { get; set; }
		public string MethodName { get; set; }
		public bool Weak { get; set; }

		private EventKey GetKey(object owner, object value)
		{
			return new EventKey(Weak, owner, value, DeclaringPropertyName + "." + PropertyName);
		}

		public override void UpdatePropertyValue<TValueType>(object owner, IDataSource dataSource, TValueType oldValue, ref TValueType value)
		{
			var old = oldValue as INotifyPropertyChanged;
			if (old != null)
				old.RemovePropertyChangedListener(GetKey(owner, old), PropertyName ?? string.Empty);
			var current = value as INotifyPropertyChanged;
			if (current != null)
			{
				current.AddPropertyChangedListener(GetKey(owner, current), PropertyName ?? string.Empty, Changed);
				Call(owner, current, new PropertyChangedEventArgs(PropertyName ?? string.Empty));
			}
		}

		private void Changed(object sender, EventKey key, PropertyChangedEventArgs e)
		{
			Call(key.GetValue<object>(0), sender, e);
		}

		private void Call(object owner, object sender, PropertyChangedEventArgs e)
		{
			CallMethod(owner, MethodName ?? string.Format("{0}_{1}Changed", DeclaringPropertyName, PropertyName ?? string.Empty), -1, sender, e);
		}
	}

	/// <summary>
	/// Follows CollectionChanged of the property value and calls &lt;Property&gt;_CollectionChanged
	/// on the owner, with no arguments, (e) or (sender, e); also called with Reset for each new
	/// non-null value.
	/// </summary>
	public class ListenForCollectionChangedAttribute : PropertyStorageAttribute
	{
		public ListenForCollectionChangedAttribute()
		{
			Priority = 10;
		}

		public string MethodName { get; set; }
		public bool Weak { get; set; }

		private EventKey GetKey(object owner, object value)
		{
			return new EventKey(Weak, owner, value, DeclaringPropertyName + ".CollectionChanged");
		}

		public override void UpdatePropertyValue<TValueType>(object owner, IDataSource dataSource, TValueType oldValue, ref TValueType value)
		{
			var old = oldValue as INotifyCollectionChanged;
			if (old != null)
				old.RemoveCollectionChangedListener(GetKey(owner, old));
			var current = value as INotifyCollectionChanged;
			if (current != null)
			{
				current.AddCollectionChangedListener(GetKey(owner, current), Changed);
				Call(owner, current, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			}
		}

		private void Changed(object sender, EventKey key, NotifyCollectionChangedEventArgs e)
		{
			Call(key.GetValue<object>(0), sender, e);
		}

		private void Call(object owner, object sender, NotifyCollectionChangedEventArgs e)
		{
			CallMethod(owner, MethodName ?? DeclaringPropertyName + "_CollectionChanged", -1, sender, e);
		}
	}

	/// <summary>
	/// Put on a type: every property of that type is invalidated on its owner when the value raises
	/// PropertyChanged(PropertyName).
	/// </summary>
	public class InvalidateOnPropertyChangeAttribute : PropertyStorageAttribute
	{
		public InvalidateOnPropertyChangeAttribute()
		{
			Priority = -300;
		}

		public string PropertyName { get; set; }
		public bool Weak { get; set; }

		private EventKey GetKey(object owner, object value)
		{
			return new EventKey(Weak, owner, value, "Invalidate." + DeclaringPropertyName);
		}

		public override void UpdatePropertyValue<TValueType>(object owner, IDataSource dataSource, TValueType oldValue, ref TValueType value)
		{
			var old = oldValue as INotifyPropertyChanged;
			if (old != null)
				old.RemovePropertyChangedListener(GetKey(owner, old), PropertyName ?? string.Empty);
			var current = value as INotifyPropertyChanged;
			if (current != null)
				current.AddPropertyChangedListener(GetKey(owner, current), PropertyName ?? string.Empty, Changed);
		}

		private void Changed(object sender, EventKey key, PropertyChangedEventArgs e)
		{
			object owner = key.GetValue<object>(0);
			if (owner != null)
				PropertyData.InvalidateProperty(owner.GetDataSource());
		}
	}
}
