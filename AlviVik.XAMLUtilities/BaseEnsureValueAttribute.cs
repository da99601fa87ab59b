using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Supplies a value when the property still holds its default. PopulateData runs once, on the
	/// first read; a store that is not populated supplies nothing.
	/// </summary>
	public abstract class BaseEnsureValueAttribute : PropertyStorageAttribute
	{
		protected BaseEnsureValueAttribute()
		{
			Priority = -800;
		}

		public override bool ImplementsGet { get { return true; } }

		protected bool IsPopulated { get; private set; }
		private bool populateCalled;

		protected virtual void PopulateData()
		{
			IsPopulated = true;
		}

		protected abstract object CreateValue(object owner);

		/// <summary>
		/// Owners whose value is being created, per property, so a Create method that reads the
		/// same property does not recurse.
		/// </summary>
		private static ConditionalWeakTable<object, HashSet<string>> creating = new ConditionalWeakTable<object, HashSet<string>>();

		public override bool GetPropertyValue<TValueType>(object owner, IDataSource dataSource, ref TValueType value)
		{
			if (!populateCalled)
			{
				populateCalled = true;
				PopulateData();
			}
			if (!IsPopulated || !EqualityComparer<TValueType>.Default.Equals(value, default(TValueType)))
				return false;
			var inCreation = creating.GetOrCreateValue(owner);
			if (!inCreation.Add(DeclaringPropertyName))
				return false;
			try
			{
				object created = CreateValue(owner);
				if (created == null)
					return false;
				value = (TValueType)created;
				return true;
			}
			finally
			{
				inCreation.Remove(DeclaringPropertyName);
			}
		}
	}

	/// <summary>
	/// Creates the value when it is null, through Create&lt;Property&gt;() (any access, found from
	/// the owner's concrete type), or else through the property type's parameterless constructor.
	/// </summary>
	public class LazyAttribute : BaseEnsureValueAttribute
	{
		public LazyAttribute()
		{
			Priority = -700;
		}

		public string MethodName { get; set; }

		protected override object CreateValue(object owner)
		{
			var method = MethodCacheAttributeHelpers.FindMethod(owner.GetType(), MethodName ?? "Create" + DeclaringPropertyName, 0);
			if (method != null)
				return MethodCacheAttributeHelpers.Invoke(method, owner);
			Type type = PropertyData.Property.PropertyType;
			if (type.IsAbstract || type.IsInterface || type == typeof(string) || type.IsValueType)
				return null;
			if (type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
				return null;
			return Activator.CreateInstance(type, true);
		}
	}

	/// <summary>
	/// While the value equals default(T), supplies DefaultValue or the result of
	/// GetDefault&lt;Property&gt;(); asked again on every read until the value is set.
	/// </summary>
	public class EnsureDefaultValueAttribute : BaseEnsureValueAttribute
	{
		public EnsureDefaultValueAttribute()
		{
			Priority = -600;
		}

		public object DefaultValue { get; set; }
		public string MethodName { get; set; }

		protected override object CreateValue(object owner)
		{
			if (DefaultValue != null)
				return DefaultValue;
			var method = MethodCacheAttributeHelpers.FindMethod(owner.GetType(), MethodName ?? "GetDefault" + DeclaringPropertyName, 0);
			return method == null ? null : MethodCacheAttributeHelpers.Invoke(method, owner);
		}
	}
}
