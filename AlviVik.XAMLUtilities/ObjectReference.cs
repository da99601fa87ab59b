/*
 * Holds a reference to an object of a model-root list and keeps ReferencedID and ReferencedObject
 * in step: setting either one sets the other, and the resolving flag stops the two setters from
 * calling each other again. The list comes from TListType's ModelRootAttribute, whose root type
 * picks the ModelRoot and whose ListName, or else the type name, picks the list in it. Copy takes
 * another reference's ID when it has one and falls back to its object.
 */
using System;
using System.Collections;
using System.Linq;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// A reference to an item of the model root list of TListType, resolved by ID. An object
	/// without an ID (a custom object) is held directly.
	/// </summary>
	public class ObjectReference<TObjectType, TListType> : BaseOwnedObject, IObjectReference<TListType>, ICopyable
		where TObjectType : class, TListType
		where TListType : class, INamedObject, IDataItem
	{
		public static PropertyUpdatePropertyData ReferencedIDProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ObjectReference<TObjectType, TListType>), "ReferencedID");
		public static PropertyUpdatePropertyData ReferencedObjectProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ObjectReference<TObjectType, TListType>), "ReferencedObject");

		public ObjectReference()
		{
		}

		public ObjectReference(TObjectType obj)
		{
			ReferencedObject = obj;
		}

		private bool resolving;

		private string _ReferencedID;
		/// <summary>
		/// Setting the ID looks the object up at once; an unknown ID leaves ReferencedObject null.
		/// </summary>
		public string ReferencedID
		{
			get { return ReferencedIDProperty.GetPropertyValue(this, ref _ReferencedID); }
			set
			{
				// While resolving is set, this setter was reached from ReferencedObject's setter,
				// so the ID is only stored and the object just assigned is not replaced by a
				// lookup.
				if (ReferencedIDProperty.UpdatePropertyValue(this, ref _ReferencedID, value) && !resolving)
				{
					resolving = true;
					try
					{
						ReferencedObject = FindObject(value);
					}
					finally
					{
						resolving = false;
					}
				}
			}
		}

		private TObjectType _ReferencedObject;
		public TObjectType ReferencedObject
		{
			get { return ReferencedObjectProperty.GetPropertyValue(this, ref _ReferencedObject); }
			set
			{
				// Captured before the update so OnReferencedObjectChanged receives the previous
				// value.
				TObjectType old = _ReferencedObject;
				if (ReferencedObjectProperty.UpdatePropertyValue(this, ref _ReferencedObject, value))
				{
					if (!resolving)
					{
						resolving = true;
						try
						{
							// An object whose ID is null leaves ReferencedID null, so it stays
							// held only by the object.
							ReferencedID = value != null ? value.ID : null;
						}
						finally
						{
							resolving = false;
						}
					}
					// Runs for every change of the object, whether it came from this setter or
					// from setting ReferencedID.
					OnReferencedObjectChanged(old);
				}
			}
		}

		protected virtual void OnReferencedObjectChanged(TObjectType oldValue)
		{
		}

		TListType IObjectReference<TListType>.ReferencedObject
		{
			get { return ReferencedObject; }
			// The explicit cast throws InvalidCastException when the value is a TListType but not
			// a TObjectType.
			set { ReferencedObject = (TObjectType)value; }
		}

		object IObjectReference.ReferencedObject
		{
			get { return ReferencedObject; }
			set { ReferencedObject = (TObjectType)value; }
		}

		public Type ReferencedObjectType
		{
			get { return typeof(TObjectType); }
		}

		/// <summary>
		/// Looked up once per closed generic type and shared by all its references; null when
		/// TListType has no ModelRootAttribute.
		/// </summary>
		private static readonly ModelRootAttribute RootAttribute = (ModelRootAttribute)typeof(TListType).GetCustomAttributes(typeof(ModelRootAttribute), true).FirstOrDefault();

		public Type ModelRootType
		{
			get { return RootAttribute != null ? RootAttribute.ModelRootType : null; }
		}

		public IEnumerable Choices
		{
			get { return GetObjectList(); }
		}

		public static ModelRoot GetModelRoot()
		{
			ModelRootAttribute attribute = RootAttribute;
			return attribute != null ? ModelRoots.GetModelRoot(attribute.ModelRootType) : null;
		}

		/// <summary>
		/// The model root's list that references of this type choose from.
		/// </summary>
		public static ObservableList<TListType> GetObjectList()
		{
			ModelRoot root = GetModelRoot();
			if (root == null)
			{
				return null;
			}
			return root.GetData<TListType>(RootAttribute.ListName ?? typeof(TListType).Name);
		}

		private static TObjectType FindObject(string id)
		{
			if (id == null)
			{
				return null;
			}
			// Gives null when the item found is not a TObjectType, as well as when no item has
			// that ID.
			return GetObjectList().FindByID(id) as TObjectType;
		}

		public virtual void Copy(object other)
		{
			IObjectReference reference = (IObjectReference)other;
			if (reference.ReferencedID != null)
			{
				ReferencedID = reference.ReferencedID;
			}
			// With ID "a" that resolves, the object is already set and is kept; when the ID does
			// not resolve, or the other reference has no ID, its object is taken directly.
			if (ReferencedObject == null || reference.ReferencedID == null)
			{
				ReferencedObject = (TObjectType)reference.ReferencedObject;
			}
		}
	}

	/// <summary>
	/// The form for the usual case, where the referenced type and the list type are the same.
	/// </summary>
	public class ObjectReference<TObjectType> : ObjectReference<TObjectType, TObjectType>
		where TObjectType : class, INamedObject, IDataItem
	{
		public ObjectReference()
		{
		}

		public ObjectReference(TObjectType obj)
			: base(obj)
		{
		}
	}
}
