/*
 * Wraps a source list that implements IObservableList in a WPF ListCollectionView, so the view
 * itself can be handed out as that same list interface. Members of IList, ICollection and
 * IObservableList pass straight through to the source. The source is read through the
 * SourceCollection property. When the source reports that an item was replaced by itself, the view
 * re-evaluates that one item instead of letting the base class process a plain replace.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Windows.Data;

namespace AlviVik.XAMLUtilities
{
	public class ObservableListView : ListCollectionView, IObservableList
	{
		public ObservableListView(IObservableList list)
			: base(list)
		{
		}
		/// <summary>
		/// Hides the base SourceCollection and casts it to IObservableList; the cast yields null if
		/// the source does not implement that interface.
		/// </summary>
		protected IObservableList SourceCollection { get { return base.SourceCollection as IObservableList; } }
		protected override void ProcessCollectionChanged(NotifyCollectionChangedEventArgs args)
		{
			// A Replace whose new and old item are the same non-null object means the item's
			// contents changed. An edit followed by a commit makes ListCollectionView re-check
			// sorting, filtering and grouping for that item. An item that is not in the view, for
			// instance because it was filtered out, can only come back through a full Refresh. The
			// current item is remembered first and restored afterwards, because both paths can
			// move currency.
			if (args.Action == NotifyCollectionChangedAction.Replace &&
				args.NewItems[0] == args.OldItems[0] && args.NewItems[0] != null)
			{
				var item = CurrentItem;
				if (Contains(args.NewItems[0]))
				{
					EditItem(args.NewItems[0]);
					CommitEdit();
				}
				else
				{
					Refresh();
				}
				if (item != null)
					MoveCurrentTo(item);
			}
			else
				base.ProcessCollectionChanged(args);
		}
		#region IObservableList Members

		public void RefreshItem(object item)
		{
			IObservableList list = SourceCollection;
			if (list != null)
				list.RefreshItem(item);
		}
		public object FilterItem(object item)
		{
			IObservableList list = SourceCollection;
			if (list != null)
				return list.FilterItem(item);
			return item;
		}

		#endregion
		#region IList Members

		/// <summary>
		/// These IList members write to and read from the source list, not to the view; the view
		/// then updates from the source's change notifications.
		/// </summary>
		public int Add(object value)
		{
			return SourceCollection.Add(value);
		}

		public void Clear()
		{
			SourceCollection.Clear();
		}

		public void Insert(int index, object value)
		{
			SourceCollection.Insert(index, value);
		}

		public bool IsFixedSize
		{
			get { return SourceCollection.IsFixedSize; }
		}

		public bool IsReadOnly
		{
			get { return SourceCollection.IsReadOnly; }
		}

		public void RemoveAt(int index)
		{
			SourceCollection.RemoveAt(index);
		}

		public object this[int index]
		{
			get
			{
				return SourceCollection[index];
			}
			set
			{
				((IList)SourceCollection)[index] = value;
			}
		}

		#endregion
		#region ICollection Members

		public void CopyTo(Array array, int index)
		{
			SourceCollection.CopyTo(array, index);
		}

		public bool IsSynchronized
		{
			get { return SourceCollection.IsSynchronized; }
		}

		public object SyncRoot
		{
			get { return SourceCollection.SyncRoot; }
		}

		#endregion
	}
}
