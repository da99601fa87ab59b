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

		public override bool GetPropertyValue<TValueType>(object owner, IDataSource dataSource, ref TValueType value)
		{
			var indexable = owner as IIndexable;
			if (indexable == null)
				return false;
			IIndexable root = indexable.OwningIndexable ?? indexable;
			// LoadBody sets the flag before it reads, so the reads meanwhile stop here.
			if (root.IsBodyLoaded)
				return false;
			// An object still being read has no ID yet, and so no body file: its element holds the body.
			if (root is IDataItem item && item.ID == null)
				return false;
			ModelRoot modelRoot = FindModelRoot(owner);
			if (modelRoot == null)
				return false;
			modelRoot.LoadBody(owner);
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
