using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Marks a property that belongs to the body of an indexable object: reading it first loads
	/// the body through the object's model root.
	/// </summary>
	public class BodyPropertyAttribute : PropertyStorageAttribute
	{
		public BodyPropertyAttribute()
		{
			Priority = -1000;
		}

		public override bool ImplementsGet { get { return true; } }

		/// <summary>
		/// Indexables whose body is being loaded; the deserializer reads these properties meanwhile.
		/// </summary>
		private static ConditionalWeakTable<object, object> loading = new ConditionalWeakTable<object, object>();

		public override bool GetPropertyValue<TValueType>(object owner, IDataSource dataSource, ref TValueType value)
		{
			var indexable = owner as IIndexable;
			if (indexable == null)
				return false;
			IIndexable root = indexable.OwningIndexable ?? indexable;
			object marker;
			if (root.IsBodyLoaded || loading.TryGetValue(root, out marker))
				return false;
			// An object still being read has no ID yet, and so no body file: its element holds the body.
			if (root is IDataItem item && item.ID == null)
				return false;
			ModelRoot modelRoot = FindModelRoot(owner);
			if (modelRoot == null)
				return false;
			loading.Add(root, root);
			try
			{
				modelRoot.LoadBody(owner);
			}
			finally
			{
				loading.Remove(root);
			}
			if (!root.IsBodyLoaded)
				root.IsBodyLoaded = true;
			return false;
		}

		private static ModelRoot FindModelRoot(object owner)
		{
			ModelRoot root = owner as ModelRoot ?? OwnershipHelpers.GetOwner<ModelRoot>(owner);
			if (root != null)
				return root;
			var attribute = (ModelRootAttribute)System.Attribute.GetCustomAttribute(owner.GetType(), typeof(ModelRootAttribute), true);
			return attribute == null ? null : ModelRoots.GetModelRoot(attribute.ModelRootType);
		}
	}
}
