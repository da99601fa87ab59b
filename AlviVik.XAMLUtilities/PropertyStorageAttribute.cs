using System;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Base of every property store. Stores run in Priority order (lower first) when a property is
	/// read, updated or invalidated. A store declared on a type applies to every property of that
	/// type. Dynamic stores are shared by all subclasses, so per-owner state never sits in fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = true, Inherited = true)]
	public abstract class PropertyStorageAttribute : Attribute
	{
		public virtual int Priority { get; set; }
		public virtual bool ImplementsGet { get { return false; } }
		public PropertyUpdatePropertyData PropertyData { get; private set; }
		public string DeclaringPropertyName { get { return PropertyData == null ? null : PropertyData.PropertyName; } }

		public virtual void Initialize(Type ownerType, PropertyUpdatePropertyData propertyData)
		{
			PropertyData = propertyData;
		}

		public virtual void UpdatePropertyValue<TValueType>(object owner, IDataSource dataSource, TValueType oldValue, ref TValueType value)
		{
		}

		/// <summary>
		/// Returns true when the store supplied or changed the value.
		/// </summary>
		public virtual bool GetPropertyValue<TValueType>(object owner, IDataSource dataSource, ref TValueType value)
		{
			return false;
		}

		public virtual void InvalidateProperty(object owner, IDataSource dataSource, object args)
		{
		}

		/// <summary>
		/// Calls the named instance method of the owner (found from its concrete type, any access)
		/// with as many of the arguments as it takes; a missing method does nothing.
		/// </summary>
		protected static bool CallMethod(object owner, string methodName, int parameterCount, params object[] args)
		{
			var method = owner == null ? null : MethodCacheAttributeHelpers.FindMethod(owner.GetType(), methodName, parameterCount);
			int count = method == null ? 0 : method.GetParameters().Length;
			if (method == null || count > args.Length)
				return false;
			object[] passed = new object[count];
			Array.Copy(args, args.Length - count, passed, 0, count);
			MethodCacheAttributeHelpers.Invoke(method, owner, passed);
			return true;
		}
	}
}
