using System;
using System.Collections.Generic;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// The named properties depend on this one: when it changes or is invalidated they are
	/// invalidated too (their own stores run), or just announced when they have no property data.
	/// </summary>
	public class DependentPropertyAttribute : PropertyStorageAttribute
	{
		public DependentPropertyAttribute(params string[] propertyNames)
		{
			Priority = 100;
			PropertyNames = propertyNames;
		}

		public string[] PropertyNames { get; private set; }

		[ThreadStatic]
		private static List<KeyValuePair<IDataSource, string>> invalidating;

		public override void UpdatePropertyValue<TValueType>(object owner, IDataSource dataSource, TValueType oldValue, ref TValueType value)
		{
			InvalidateDependents(owner, dataSource);
		}

		public override void InvalidateProperty(object owner, IDataSource dataSource, object args)
		{
			InvalidateDependents(owner, dataSource);
		}

		private void InvalidateDependents(object owner, IDataSource dataSource)
		{
			if (invalidating == null)
				invalidating = new List<KeyValuePair<IDataSource, string>>();
			foreach (string name in PropertyNames)
			{
				var entry = new KeyValuePair<IDataSource, string>(dataSource, name);
				if (invalidating.Contains(entry))
					continue;
				invalidating.Add(entry);
				try
				{
					PropertyUpdatePropertyData data = PropertyUpdateData.GetPropertyUpdateData(owner.GetType(), name);
					if (data != null)
						data.InvalidateProperty(dataSource);
					else
						dataSource.OnPropertyChanged(name);
				}
				finally
				{
					invalidating.Remove(entry);
				}
			}
		}
	}

	/// <summary>
	/// After a real change, calls On&lt;Property&gt;Changed() on the owner, or with PassOldValue
	/// On&lt;Property&gt;Changed(oldValue).
	/// </summary>
	public class CallOnChangedMethodAttribute : PropertyStorageAttribute
	{
		public CallOnChangedMethodAttribute()
		{
			Priority = 0;
		}

		public string MethodName { get; set; }
		public bool PassOldValue { get; set; }

		public override void UpdatePropertyValue<TValueType>(object owner, IDataSource dataSource, TValueType oldValue, ref TValueType value)
		{
			CallMethod(owner, MethodName ?? "On" + DeclaringPropertyName + "Changed", PassOldValue ? 1 : 0, oldValue);
		}
	}

	/// <summary>
	/// When the property is invalidated, calls Update&lt;Property&gt;() on the owner, which
	/// recomputes and assigns the value.
	/// </summary>
	public class CallUpdateMethodAttribute : PropertyStorageAttribute
	{
		public CallUpdateMethodAttribute()
		{
			Priority = 80;
		}

		public string MethodName { get; set; }

		public override void InvalidateProperty(object owner, IDataSource dataSource, object args)
		{
			CallMethod(owner, MethodName ?? "Update" + DeclaringPropertyName, 0);
		}
	}

	/// <summary>
	/// After a change, asks the list that holds the owner to refresh it, so views regroup and
	/// refilter it.
	/// </summary>
	public class RefreshListPropertyStorageAttribute : PropertyStorageAttribute
	{
		public RefreshListPropertyStorageAttribute()
		{
			Priority = 50;
		}

		public override void UpdatePropertyValue<TValueType>(object owner, IDataSource dataSource, TValueType oldValue, ref TValueType value)
		{
			var listed = owner as IListedObject;
			var list = listed == null ? null : listed.ParentList as IObservableList;
			if (list != null)
				list.RefreshItem(owner);
		}
	}
}
