/*
 * Caches reflection data for properties whose changes are routed through lists of
 * PropertyStorageAttribute stores. There is one PropertyUpdateTypeData per type, and within it one
 * PropertyUpdatePropertyData per property name. A property that a type inherits maps to the entry
 * of its declaring type, so base and derived types share that one object. Each property entry
 * keeps further data per runtime owner type. That data gathers stores added at run time for the
 * owner type and its bases, plus stores taken from the property's attributes and its value type.
 * Setters call UpdatePropertyValue, getters call GetPropertyValue, and InvalidateProperty forces a
 * change notification. Each of these runs the stores for the owner's runtime type and then raises
 * OnPropertyChanged on the IDataSource.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AlviVik.XAMLUtilities
{
	public static class PropertyUpdateData
	{
		/// <summary>
		/// Objects that are not themselves an IDataSource are expected to implement IHasDataSource;
		/// their PropertyChangedStore is used instead.
		/// </summary>
		public static IDataSource GetDataSource(this object obj)
		{
			return obj as IDataSource ?? ((IHasDataSource)obj).PropertyChangedStore;
		}
		/// <summary>
		/// For an IDataSource this returns the object that owns it; any other object is treated as
		/// its own owner.
		/// </summary>
		public static object GetDataSourceOwner(this object obj)
		{
			IDataSource source = obj as IDataSource;
			return source != null ? source.DataSourceOwner : obj;
		}
		/// <summary>
		/// Maps a type to its data; an entry is created on first request and kept for the life of
		/// the process.
		/// </summary>
		static Dictionary<Type, PropertyUpdateTypeData> dataCache = new Dictionary<Type, PropertyUpdateTypeData>();
		public static PropertyStorageAttribute[] GetAttributes(ICustomAttributeProvider attributes)
		{
			return attributes.GetCustomAttributes(typeof(PropertyStorageAttribute), true) as PropertyStorageAttribute[];
		}
		public static PropertyUpdateTypeData GetTypeData(Type ownerType)
		{
			PropertyUpdateTypeData typeData;
			if (!dataCache.TryGetValue(ownerType, out typeData))
				typeData = CreateTypeData(ownerType);
			return typeData;
		}
		static PropertyUpdateTypeData CreateTypeData(Type ownerType)
		{
			PropertyUpdateTypeData typeData = new PropertyUpdateTypeData(ownerType);
			dataCache.Add(ownerType, typeData);
			return typeData;
		}
		static PropertyUpdateTypeData TryGetTypeData(Type ownerType)
		{
			PropertyUpdateTypeData typeData;
			dataCache.TryGetValue(ownerType, out typeData);
			return typeData;
		}
		public static PropertyStorageAttribute[] GetTypeStores(Type ownerType)
		{
			return GetTypeData(ownerType).TypePropertyStores;
		}
		/// <summary>
		/// This lookup never creates entries: it returns null both for a type not yet cached and
		/// for a property not yet resolved on it.
		/// </summary>
		public static PropertyUpdatePropertyData TryGetPropertyUpdateData(Type ownerType, string propertyName)
		{
			PropertyUpdateTypeData typeData = TryGetTypeData(ownerType);
			if (typeData != null)
				return TryGetPropertyUpdateData(typeData, propertyName);
			return null;
		}
		static PropertyUpdatePropertyData TryGetPropertyUpdateData(PropertyUpdateTypeData typeData, string propertyName)
		{
			PropertyUpdatePropertyData propData;
			typeData.PropertyData.TryGetValue(propertyName, out propData);
			return propData;
		}
		public static PropertyUpdatePropertyData GetPropertyUpdateData(Type ownerType, string propertyName)
		{
			PropertyUpdateTypeData typeData = GetTypeData(ownerType);
			return GetPropertyUpdateData(typeData, propertyName);
		}
		public static PropertyUpdatePropertyData GetPropertyUpdateData(PropertyUpdateTypeData typeData, string propertyName)
		{
			PropertyUpdatePropertyData propData = TryGetPropertyUpdateData(typeData, propertyName);
			// A miss is resolved through reflection and then stored under the requested name. A
			// property declared on a base type is stored as the base type's own entry, found by
			// recursion. For example, Derived.GetPropertyUpdateData("Name") with Name declared on
			// Base caches Base's object under Derived too.
			if (propData == null)
			{
				PropertyInfo pInfo = FindProperty(typeData.Type, propertyName, null);
				// Null is returned and nothing is cached when no parameterless property of that
				// name exists anywhere up the hierarchy.
				if (pInfo == null)
					return null;
				if (pInfo.DeclaringType == typeData.Type)
					typeData.PropertyData[propertyName] = propData = new PropertyUpdatePropertyData(typeData, pInfo);
				else
					typeData.PropertyData[propertyName] = propData = GetPropertyUpdateData(pInfo.DeclaringType, pInfo.Name);
			}
			return propData;
		}
		/// <summary>
		/// The most derived property of that name, walking up from the type one level at a time so
		/// a property hidden with new is no ambiguity; with a value type given, the most derived
		/// one of exactly that type is preferred.
		/// </summary>
		static PropertyInfo FindProperty(Type type, string propertyName, Type valueType)
		{
			PropertyInfo first = null;
			for (Type t = type; t != null; t = t.BaseType)
			{
				PropertyInfo pInfo = t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(p => p.Name == propertyName && p.GetIndexParameters().Length == 0);
				if (pInfo == null)
					continue;
				if (valueType == null || pInfo.PropertyType == valueType)
					return pInfo;
				if (first == null)
					first = pInfo;
			}
			return first;
		}
		public static PropertyUpdatePropertyData FindPropertyUpdateData(Type ownerType, string propertyName, Type valueType)
		{
			var key = Tuple.Create(ownerType, propertyName, valueType);
			PropertyUpdatePropertyData propData;
			// The key includes the requested value type, so the same name can resolve to different
			// hidden properties. A null result is cached too, so a missing property is looked up
			// only once per key.
			if (!namedCache.TryGetValue(key, out propData))
			{
				PropertyInfo pInfo = FindProperty(ownerType, propertyName, valueType);
				namedCache[key] = propData = pInfo == null ? null : GetPropertyUpdateData(pInfo.DeclaringType, propertyName);
			}
			return propData;
		}
		static Dictionary<Tuple<Type, string, Type>, PropertyUpdatePropertyData> namedCache = new Dictionary<Tuple<Type, string, Type>, PropertyUpdatePropertyData>();
		public static PropertyStorageAttribute[] GetPropertyStores(Type ownerType, string propertyName)
		{
			PropertyUpdatePropertyData propData = GetPropertyUpdateData(ownerType, propertyName);
			return null;
		}
	}
	public class PropertyUpdatePropertyData
	{
		/// <summary>
		/// Store lists for one property as seen from one runtime owner type. Stores registered at
		/// run time live here per type, and the merged and sorted lists are built lazily from the
		/// whole base-type chain.
		/// </summary>
		class ClassSpecificPropertyUpdatePropertyData
		{
			public ClassSpecificPropertyUpdatePropertyData(PropertyUpdatePropertyData parent, Type type)
			{
				Type = type;
				Parent = parent;
			}
			public Type Type { get; set; }
			public PropertyUpdatePropertyData Parent { get; set; }
			/// <summary>
			/// These two arrays are built together on first access and never rebuilt, so stores
			/// must be added before either list is first read.
			/// </summary>
			PropertyStorageAttribute[] finalPropertyStores;
			PropertyStorageAttribute[] finalGetPropertyStores;

			public PropertyStorageAttribute[] FinalPropertyStores
			{
				get
				{
					if (finalPropertyStores == null)
					{
						BuildFinalPropertyStores();
					}
					return finalPropertyStores;
				}
			}
			public PropertyStorageAttribute[] FinalGetPropertyStores 
			{
				get
				{
					if (finalGetPropertyStores == null)
					{
						BuildFinalPropertyStores();
					}
					return finalGetPropertyStores;
				}
			}
			public List<PropertyStorageAttribute> DynamicPropertyStores { get; private set; }
			internal void AppendDynamicPropertyStores(IEnumerable<PropertyStorageAttribute> attributes)
			{
				if (DynamicPropertyStores == null)
					DynamicPropertyStores = new List<PropertyStorageAttribute>();
				DynamicPropertyStores.AddRange(attributes);
			}
			private void BuildFinalPropertyStores()
			{
				IEnumerable<PropertyStorageAttribute> list = Enumerable.Empty<PropertyStorageAttribute>();
				// Walks from the owner type up to object, gathering the stores registered at run
				// time for each level. For Derived : Base, Derived's stores come before Base's.
				for (Type ownerType = Type; ownerType != null; ownerType = ownerType.BaseType)
				{
					var data = Parent.GetClassSpecificData(ownerType);
					if (data != null)
					{
						if (data.DynamicPropertyStores != null)
							list = list.Concat(data.DynamicPropertyStores);
					}
				}
				// Stores from the property's own attributes come next. Type-level stores of the
				// property's value type follow, except for pointer types.
				list = list.Concat(BuildDefaultPropertyStores(Parent.Property));
				foreach (PropertyStorageAttribute pstore in list)
					pstore.Initialize(Type, Parent);
				// Each store is initialized once for this owner type and property before sorting.
				// OrderBy is stable, so stores of equal Priority keep the order gathered above.
				finalPropertyStores = list.OrderBy(a => a.Priority).ToArray();
				// Only stores that implement get take part in GetPropertyValue.
				finalGetPropertyStores = finalPropertyStores.Where(p => p.ImplementsGet).ToArray();
			}
			private static IEnumerable<PropertyStorageAttribute> BuildDefaultPropertyStores(PropertyInfo pi)
			{
				IEnumerable<PropertyStorageAttribute> list = Enumerable.Empty<PropertyStorageAttribute>();
				if (pi != null)
				{
					list = list.Concat(PropertyUpdateData.GetAttributes(pi));
					if (!pi.PropertyType.IsPointer)
						list = list.Concat(PropertyUpdateData.GetTypeStores(pi.PropertyType));
				}
				return list;
			}
		}
		public PropertyUpdatePropertyData(PropertyUpdateTypeData typeData, PropertyInfo property)
		{
			TypeData = typeData;
			Property = property;
			PropertyName = Property.Name;
			OwnedAttribute = Property.GetCustomAttributes(typeof(OwnedObjectAttribute), true).FirstOrDefault() as OwnedObjectAttribute;
			SerializeAttribute = Property.GetCustomAttributes(typeof(SerializeAttribute), true).FirstOrDefault() as SerializeAttribute;
			// When the Serialize attribute asks for it, a ShouldSerialize method named after the
			// property is requested from the owner type through MethodCacheAttributeHelpers. It is
			// delivered into shouldSerializeMethod through the ref argument.
			if (SerializeAttribute != null && SerializeAttribute.CallShouldSerialize)
				MethodCacheAttributeHelpers.GetMethod<Func<object, Boolean>>(typeData.Type, null, "ShouldSerialize" + PropertyName, ref shouldSerializeMethod);
		}
		public string PropertyName { get; set; }
		public PropertyUpdateTypeData TypeData { get; set; }
		public PropertyInfo Property { get; set; }
		public SerializeAttribute SerializeAttribute { get; private set; }
		public OwnedObjectAttribute OwnedAttribute { get; set; }

		Func<object, Boolean> shouldSerializeMethod;
		public Func<object,Boolean> ShouldSerializeMethod { get { return shouldSerializeMethod; } }


		/// <summary>
		/// Keyed by the runtime type of the owning object, not the declaring type. A property
		/// declared on Base therefore keeps separate store lists for each derived owner type that
		/// uses it.
		/// </summary>
		Dictionary<Type, ClassSpecificPropertyUpdatePropertyData> classDataCache = new Dictionary<Type, ClassSpecificPropertyUpdatePropertyData>();
		/// <summary>
		/// Registers stores for one owner type. They reach that type and all types derived from it,
		/// as long as their lists have not been built yet.
		/// </summary>
		public void AddPropertyStores(Type ownerType, params PropertyStorageAttribute[] attributes)
		{
			var data = GetClassSpecificData(ownerType);
			data.AppendDynamicPropertyStores(attributes);
		}
		ClassSpecificPropertyUpdatePropertyData GetClassSpecificData(Type ownerType)
		{
			ClassSpecificPropertyUpdatePropertyData data;
			if (!classDataCache.TryGetValue(ownerType, out data))
				classDataCache.Add(ownerType, data = new ClassSpecificPropertyUpdatePropertyData(this, ownerType));
			return data;
		}

		public bool UpdatePropertyValue<TValueType>(IHasDataSource dataSource, ref TValueType currentValue, TValueType newValue)
		{
			return UpdatePropertyValue<TValueType>(dataSource.PropertyChangedStore, ref currentValue, newValue);
		}
		public bool UpdatePropertyValue<TValueType>(IDataSource dataSource, ref TValueType currentValue, TValueType newValue)
		{
			TValueType oldValue = currentValue;
			// An equal value changes nothing and raises no notification; the caller gets false.
			if (Object.Equals(currentValue,newValue))
				return false;
			currentValue = newValue;
			// Stores are chosen by the owner's runtime type. Each store gets the previous value
			// and may rewrite the stored value through the ref argument, in Priority order.
			ClassSpecificPropertyUpdatePropertyData data = GetClassSpecificData(dataSource.DataSourceOwner.GetType());
			foreach (PropertyStorageAttribute pstore in data.FinalPropertyStores)
			{
				pstore.UpdatePropertyValue<TValueType>(dataSource.DataSourceOwner, dataSource, oldValue, ref currentValue);
			}
			// The notification is raised only after every store has run, so listeners see the
			// final value.
			dataSource.OnPropertyChanged(PropertyName);
			return true;
		}

		#region Invalidate
		public void InvalidateProperty(IHasDataSource owner)
		{
			InvalidateProperty(owner.PropertyChangedStore);
		}
		public void InvalidateProperty(IDataSource dataSource)
		{
			ClassSpecificPropertyUpdatePropertyData data = GetClassSpecificData(dataSource.DataSourceOwner.GetType());
			foreach (PropertyStorageAttribute pstore in data.FinalPropertyStores)
			{
				// Every store, not only those that implement get, is told to invalidate, and the
				// change notification is then raised without any value being compared.
				pstore.InvalidateProperty(dataSource.DataSourceOwner, dataSource, null);
			}
			dataSource.OnPropertyChanged(PropertyName);
		}
		#endregion

		#region GetOwner
		public TValueType GetPropertyValue<TValueType>(IHasDataSource owner, ref TValueType value)
		{
			return GetPropertyValue<TValueType>(owner.PropertyChangedStore, ref value);
		}
		public TValueType GetPropertyValue<TValueType>( IDataSource dataSource, ref TValueType value)
		{
			ClassSpecificPropertyUpdatePropertyData data = GetClassSpecificData(dataSource.DataSourceOwner.GetType());
			PropertyStorageAttribute[] pstores = data.FinalGetPropertyStores;
			// Each get store may replace the value, and later stores see the earlier stores'
			// results. Whenever a store reports a change, the backing field is updated through
			// UpdatePropertyValue, which also runs the setter stores and raises the notification.
			TValueType newValue = value;
			for (int i = 0; i < pstores.Length; i++)
			{
				if (pstores[i].GetPropertyValue<TValueType>(dataSource.DataSourceOwner, dataSource, ref newValue))
					UpdatePropertyValue<TValueType>(dataSource, ref value, newValue);
			}
			// The value returned is the one after the last store, which is also what the field
			// holds if any store reported a change.
			return newValue;
		}
		#endregion
	}
}
