/*
 * An owned entry pairing a reference to an Item with a quantity that starts at 1.
 */
using System;
using AlviVik.XAMLUtilities;
using System.Runtime.Serialization;

namespace AdventureTools.Core
{
	[DataContract]
	public class ItemAndQuantity : BaseOwnedObject, ICopyable
	{
		public ItemAndQuantity()
		{
		}

		public ItemAndQuantity(string itemID)
		{
			// This relies on the Item getter supplying a reference object to set the ID on.
			Item.ReferencedID = itemID;
		}

		int quantity = 1;
		[Serialize]
		public int Quantity
		{
			get
			{
				return quantity;
			}
			set
			{
				UpdatePropertyValue("Quantity", ref quantity, value);
			}
		}

		public static PropertyUpdatePropertyData ItemProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ItemAndQuantity), "Item");
		ObjectReference<Item> _Item;
		[Serialize]
		[Lazy]
		public ObjectReference<Item> Item
		{
			get
			{
				return ItemProperty.GetPropertyValue(this, ref _Item);
			}
			set
			{
				ItemProperty.UpdatePropertyValue(this, ref _Item, value);
			}
		}

        /// <summary>
        /// The other item reference is copied into this entry's existing reference; other must be
        /// an ItemAndQuantity, or the cast yields null and the next line throws.
        /// </summary>
        public void Copy(object other)
        {
            var otherEntry = other as ItemAndQuantity;
			Item.Copy(otherEntry.Item);
			Quantity = otherEntry.Quantity;
        }
    }
}
