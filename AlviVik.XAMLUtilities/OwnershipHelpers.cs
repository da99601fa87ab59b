using System;
using System.Collections.Generic;

namespace AlviVik.XAMLUtilities
{
	public static class OwnershipHelpers
	{
		/// <summary>
		/// The nearest owner of the object (not the object itself) that is a T and passes the
		/// predicate, searching up the chain of owners.
		/// </summary>
		public static T GetOwner<T>(this object obj)
		{
			return GetOwner<T>(obj, null);
		}

		public static T GetOwner<T>(this object obj, Func<T, bool> predicate)
		{
			var seen = new HashSet<object>(ReferenceComparer.Instance);
			var owned = obj as IOwnedObject;
			while (owned != null && seen.Add(owned))
			{
				object owner = owned.Owner;
				if (owner == null)
					break;
				if (owner is T && (predicate == null || predicate((T)owner)))
					return (T)owner;
				owned = owner as IOwnedObject;
			}
			return default(T);
		}

		/// <summary>
		/// How many of the object and its chain of owners are a T.
		/// </summary>
		public static int CountOwners<T>(this object obj)
		{
			var seen = new HashSet<object>(ReferenceComparer.Instance);
			int count = 0;
			for (object current = obj; current != null && seen.Add(current); current = (current as IOwnedObject)?.Owner)
				if (current is T)
					count++;
			return count;
		}
	}
}
