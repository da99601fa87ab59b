using System;
using System.Xml.Serialization;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Object with an owner. The owner is kept as given (IOwnedObject.Owner returns it even when
	/// it is not a TOwnerType); Owner gives it typed. DetachFromOwner runs before the owner
	/// changes, AttachToOwner after a non-null owner is set; invalidating Owner runs both again.
	/// </summary>
	public class BaseOwnedObject<TOwnerType> : NotifyPropertyChangedBase, IOwnedObject
		where TOwnerType : class
	{
		public static PropertyUpdatePropertyData OwnerProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(BaseOwnedObject<TOwnerType>), "Owner");

		static BaseOwnedObject()
		{
			OwnerProperty.AddPropertyStores(typeof(BaseOwnedObject<TOwnerType>), new ReattachStore());
		}

		private object owner;

		[XmlIgnore]
		public TOwnerType Owner
		{
			get { return owner as TOwnerType; }
			set { SetOwner(value); }
		}

		object IOwnedObject.Owner
		{
			get { return owner; }
			set { SetOwner(value); }
		}

		private void SetOwner(object value)
		{
			if (ReferenceEquals(owner, value))
				return;
			if (owner != null)
				DetachFromOwner(owner as TOwnerType);
			OwnerProperty.UpdatePropertyValue<object>(this, ref owner, value);
			if (owner != null)
				AttachToOwner();
		}

		protected virtual void AttachToOwner()
		{
		}

		protected virtual void DetachFromOwner(TOwnerType oldOwner)
		{
		}

		private class ReattachStore : PropertyStorageAttribute
		{
			public override void InvalidateProperty(object owner, IDataSource dataSource, object args)
			{
				var owned = owner as BaseOwnedObject<TOwnerType>;
				if (owned != null && owned.owner != null)
				{
					owned.DetachFromOwner(owned.Owner);
					owned.AttachToOwner();
				}
			}
		}
	}
}
