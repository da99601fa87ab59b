using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// The owner takes the new value (Weak: only when it has no owner yet) and releases the old
	/// value if it still owns it.
	/// </summary>
	public class OwnedObjectAttribute : PropertyStorageAttribute
	{
		public OwnedObjectAttribute()
		{
			Priority = -400;
		}

		public bool Weak { get; set; }

		public override void UpdatePropertyValue<TValueType>(object owner, IDataSource dataSource, TValueType oldValue, ref TValueType value)
		{
			Release(owner, oldValue, null);
			Own(owner, value, null);
		}

		protected void Own(object owner, object item, IList list)
		{
			var owned = item as IOwnedObject;
			if (owned == null || (Weak && owned.Owner != null && !ReferenceEquals(owned.Owner, owner)))
				return;
			owned.Owner = owner;
			var listed = item as IListedObject;
			if (list != null && listed != null)
				listed.ParentList = list;
		}

		protected void Release(object owner, object item, IList list)
		{
			var owned = item as IOwnedObject;
			if (owned == null || !ReferenceEquals(owned.Owner, owner))
				return;
			owned.Owner = null;
			var listed = item as IListedObject;
			if (list != null && listed != null && ReferenceEquals(listed.ParentList, list))
				listed.ParentList = null;
		}
	}

	/// <summary>
	/// Owns the list (when it is itself an owned object) and every item in it, following the list's
	/// changes while it is the property value.
	/// </summary>
	public class OwnedListAttribute : OwnedObjectAttribute
	{
		/// <summary>
		/// The subscription of each followed list, with the items it held at its last change, so
		/// items dropped by a Reset are released. The list holds it, so it lives as long as the list.
		/// </summary>
		private class ListFollower
		{
			public OwnedListAttribute Store;
			public object Owner;
			public IList List;
			public HashSet<object> Items;

			public void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
			{
				if (e.Action == NotifyCollectionChangedAction.Reset)
				{
					var current = new HashSet<object>(List.OfType<object>(), ReferenceComparer.Instance);
					foreach (object item in Items)
						if (!current.Contains(item))
							Store.Release(Owner, item, List);
					Items = current;
					foreach (object item in current)
						Store.Own(Owner, item, List);
					return;
				}
				if (e.OldItems != null && e.Action != NotifyCollectionChangedAction.Move)
					foreach (object item in e.OldItems)
						if (item != null && !List.Contains(item))
						{
							Items.Remove(item);
							Store.Release(Owner, item, List);
						}
				if (e.NewItems != null)
					foreach (object item in e.NewItems)
						if (item != null)
						{
							Items.Add(item);
							Store.Own(Owner, item, List);
						}
			}
		}

		private static ConditionalWeakTable<object, ListFollower> followers = new ConditionalWeakTable<object, ListFollower>();

		public override void UpdatePropertyValue<TValueType>(object owner, IDataSource dataSource, TValueType oldValue, ref TValueType value)
		{
			base.UpdatePropertyValue(owner, dataSource, oldValue, ref value);
			var oldList = oldValue as IList;
			if (oldList != null)
			{
				ListFollower follower;
				if (followers.TryGetValue(oldList, out follower) && ReferenceEquals(follower.Owner, owner))
				{
					((INotifyCollectionChanged)oldList).CollectionChanged -= follower.CollectionChanged;
					followers.Remove(oldList);
				}
				foreach (object item in oldList)
					Release(owner, item, oldList);
			}
			var newList = value as IList;
			if (newList != null)
			{
				foreach (object item in newList)
					Own(owner, item, newList);
				var notifying = newList as INotifyCollectionChanged;
				if (notifying != null)
				{
					ListFollower old;
					if (followers.TryGetValue(newList, out old))
					{
						notifying.CollectionChanged -= old.CollectionChanged;
						followers.Remove(newList);
					}
					var follower = new ListFollower { Store = this, Owner = owner, List = newList, Items = new HashSet<object>(newList.OfType<object>(), ReferenceComparer.Instance) };
					followers.Add(newList, follower);
					notifying.CollectionChanged += follower.CollectionChanged;
				}
			}
		}
	}

	/// <summary>
	/// Names the new value after the property (or Name) when it has no name yet.
	/// </summary>
	public class NameObjectAttribute : PropertyStorageAttribute
	{
		public NameObjectAttribute()
		{
			Priority = -500;
		}

		public NameObjectAttribute(string name)
			: this()
		{
			Name = name;
		}

		public string Name { get; set; }

		public override void UpdatePropertyValue<TValueType>(object owner, IDataSource dataSource, TValueType oldValue, ref TValueType value)
		{
			var named = value as INamedObject;
			if (named != null && string.IsNullOrEmpty(named.Name))
				named.Name = Name ?? DeclaringPropertyName;
		}
	}

	internal sealed class ReferenceComparer : IEqualityComparer<object>
	{
		public static readonly ReferenceComparer Instance = new ReferenceComparer();
		bool IEqualityComparer<object>.Equals(object x, object y) { return ReferenceEquals(x, y); }
		int IEqualityComparer<object>.GetHashCode(object obj) { return RuntimeHelpers.GetHashCode(obj); }
	}
}
