using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace AlviVik.XAMLUtilities
{
	public static class ListHelpers
	{
		/// <summary>
		/// Adds the items one at a time, so the collection's own Add handling runs for each.
		/// </summary>
		public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
		{
			foreach (T item in items.ToList())
				collection.Add(item);
		}

		public static T FindByID<T>(this IEnumerable<T> list, string id) where T : IDataItem
		{
			if (id == null || list == null)
				return default(T);
			var indexed = list as IndexedObservableList<T>;
			if (indexed != null)
				return indexed.FindByID(id);
			return list.FirstOrDefault(item => item != null && item.ID == id);
		}

		public static T FindByName<T>(this IEnumerable<T> list, string name) where T : INamedObject
		{
			if (name == null || list == null)
				return default(T);
			return list.FirstOrDefault(item => item != null && item.Name == name);
		}

		public static IEnumerable<T> NonNull<T>(this IEnumerable<T> list)
		{
			return list.Where(item => item != null);
		}

		/// <summary>
		/// The items whose selected value is not null.
		/// </summary>
		public static IEnumerable<T> NonNull<T, TProperty>(this IEnumerable<T> list, Func<T, TProperty> selector)
		{
			return list.Where(item => item != null && selector(item) != null);
		}

		public static IEnumerable<T> EmptyIfNull<T>(this IEnumerable<T> list)
		{
			return list ?? Enumerable.Empty<T>();
		}

		/// <summary>
		/// Puts the item in slot index, replacing what is there; a list that is too short is first
		/// padded with nulls.
		/// </summary>
		public static void PadAndInsert(this IList list, int index, object item)
		{
			if (index < list.Count)
			{
				list[index] = item;
				return;
			}
			while (list.Count < index)
				list.Add(null);
			list.Add(item);
		}

		/// <summary>
		/// The items with separator() between each two.
		/// </summary>
		public static IEnumerable<T> Alternate<T>(this IEnumerable<T> list, Func<T> separator)
		{
			bool first = true;
			foreach (T item in list)
			{
				if (!first)
					yield return separator();
				first = false;
				yield return item;
			}
		}

		/// <summary>
		/// Runs the action on every item and returns the items as a list.
		/// </summary>
		public static IEnumerable<T> ForEach<T>(this IEnumerable<T> list, Action<T> action)
		{
			var items = list.ToList();
			foreach (T item in items)
				action(item);
			return items;
		}

		public static IEnumerable<T> Concat<T>(this IEnumerable<T> list, params T[] more)
		{
			return Enumerable.Concat(list, more);
		}

		public static IEnumerable<T> Except<T>(IEnumerable<T> list, IEnumerable<T> except)
		{
			return Enumerable.Except(list, except);
		}

		/// <summary>
		/// T of IEnumerable&lt;T&gt;, else the array's element type, else the type of the first
		/// non-null item.
		/// </summary>
		public static Type GetElementType(IEnumerable list)
		{
			if (list == null)
				return null;
			Type type = list.GetType();
			if (type.IsArray)
				return type.GetElementType();
			Type enumerable = type.GetInterfaces().Concat(new[] { type })
				.FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>) && i.GetGenericArguments()[0] != typeof(object));
			if (enumerable != null)
				return enumerable.GetGenericArguments()[0];
			object first = list.Cast<object>().FirstOrDefault(o => o != null);
			return first == null ? null : first.GetType();
		}

		public static object Clone(this object source)
		{
			return Clone(source, null);
		}

		/// <summary>
		/// Copies source into target (created when null) and returns the copy: immutable values are
		/// returned as they are, ICloneable objects clone themselves, lists get clones of the
		/// source's items, and ICopyable targets copy the source.
		/// </summary>
		public static object Clone(this object source, object target)
		{
			if (source == null)
				return target;
			Type type = source.GetType();
			if (source is string || type.IsPrimitive || type.IsEnum || source is Type || source is decimal)
				return source;
			if (target == null)
			{
				var cloneable = source as ICloneable;
				if (cloneable != null)
					return cloneable.Clone();
				target = Activator.CreateInstance(type, true);
			}
			var sourceList = source as IList;
			var targetList = target as IList;
			if (sourceList != null && targetList != null)
			{
				var items = sourceList.Cast<object>().ToList();
				targetList.Clear();
				foreach (object item in items)
					targetList.Add(Clone(item, null));
			}
			else
			{
				var copyable = target as ICopyable;
				if (copyable != null)
					copyable.Copy(source);
			}
			return target;
		}

		/// <summary>
		/// A new object like the prototype: the new model of a wrapper view model, an instance of a
		/// given Type or of the prototype's type; with no prototype, an element of the given list.
		/// </summary>
		public static object CreateNewObject(object prototype, object list)
		{
			var wrapper = prototype as IWrapperViewModel;
			if (wrapper != null)
				return wrapper.CreateNewModel();
			Type type = prototype as Type ?? (prototype != null ? prototype.GetType() : GetElementType(list as IEnumerable));
			return type == null ? null : Activator.CreateInstance(type, true);
		}

		/// <summary>
		/// Brings the list in line with the source, in source order: matched items are updated,
		/// missing ones created, the rest removed.
		/// </summary>
		public static void Update<TItem, TSource>(this IList<TItem> list, IEnumerable<TSource> source, Func<TItem, TSource, bool> match,
			Func<TSource, TItem> create, Action<TItem, TSource> update, Func<TItem, string> key)
		{
			int index = 0;
			foreach (TSource sourceItem in source.ToList())
			{
				int found = -1;
				for (int i = index; i < list.Count; i++)
					if (match(list[i], sourceItem))
					{
						found = i;
						break;
					}
				TItem item;
				if (found < 0)
				{
					item = create(sourceItem);
					list.Insert(index, item);
				}
				else
				{
					item = list[found];
					if (found != index)
					{
						list.RemoveAt(found);
						list.Insert(index, item);
					}
					if (update != null)
						update(item, sourceItem);
				}
				index++;
			}
			while (list.Count > index)
				list.RemoveAt(list.Count - 1);
		}

		public static void Update<T>(this IList<T> list, IEnumerable<T> source, Func<T, string> key)
		{
			Update<T, T>(list, source, (item, sourceItem) => key(item) == key(sourceItem), sourceItem => sourceItem, null, key);
		}
	}
}
