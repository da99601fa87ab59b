/*
 * Keeps an ObservableList together with a dictionary from ID to element, so items that implement
 * IDataItem can be found by ID without a scan. The insert, remove and clear overrides keep the
 * dictionary in step with the list. Update merges a set of IDs into the items of one type:
 * matching items are repopulated, items with no matching ID are removed, and new items are created
 * for the IDs that are left.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace AlviVik.XAMLUtilities
{
	public class IndexedObservableList<TElementType> : ObservableList<TElementType>
	{
		private Dictionary<string, TElementType> byId = new Dictionary<string, TElementType>();

		public IndexedObservableList()
		{
		}

		public IndexedObservableList(IEnumerable<TElementType> collection)
			: base(collection)
		{
		}

		public IndexedObservableList(List<TElementType> list)
			: base(list)
		{
		}

		protected override void InsertItem(int index, TElementType item)
		{
			base.InsertItem(index, item);
			// An item with a null ID can't be inserted, because Dictionary rejects null keys.
			IDataItem idItem = item as IDataItem;
			if (idItem != null)
			{
				TElementType oldByID;
				// An incoming item whose ID is already indexed replaces the earlier item, which is
				// removed from the list before the new one is indexed.
				if (byId.TryGetValue(idItem.ID, out oldByID))
				{
					base.Remove(oldByID);
				}
				byId.Add(idItem.ID, item);
			}
		}

		protected override void RemoveItem(int index)
		{
			IDataItem idItem = this[index] as IDataItem;
			if (idItem != null)
			{
				byId.Remove(idItem.ID);
			}
			base.RemoveItem(index);
		}

		protected override void ClearItems()
		{
			byId.Clear();
			base.ClearItems();
		}

		public TElementType FindByID(string id)
		{
			if (id != null)
			{
				TElementType returnedItem;
				byId.TryGetValue(id, out returnedItem);
				return returnedItem;
			}
			return default(TElementType);
		}

		public void Update<TType>(IEnumerable<string> ids, Action<TType, string> populate)
			where TType : TElementType, IDataItem, new()
		{
			Update<TType>(ids, populate, (s)=> { return new TType(); } );	
		}

		public void Update<TType>(IEnumerable<string> ids, Action<TType, string> populate, Func<string, TType> create)
			where TType : TElementType, IDataItem
		{
			List<string> idList = ids.ToList();
			// ToArray takes a snapshot because Remove changes the list during the walk. Example:
			// with items A and B and ids B and C, B is repopulated, A is removed and C is created.
			foreach (var item in this.OfType<TType>().ToArray())
			{
				string id = idList.Where(s => s == item.ID).FirstOrDefault();
				if (id != null)
				{
					populate(item, id);
					idList.Remove(id);
				}
				else
				{
					Remove(item);
				}
			}
			idList.ForEach(s =>
			{
				var item = create(s);
				// The item is populated before Add, so it is indexed by the ID populate gives it.
				populate(item, s);
				Add(item);
			});
		}
	}
}
