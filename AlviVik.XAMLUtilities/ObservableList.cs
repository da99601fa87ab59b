namespace AlviVik.XAMLUtilities
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Collections.Specialized;
	using System.ComponentModel;
	using System.Linq;

	#region ObservableList

	/// <summary>
	/// This is a wrap around class for ObservableCollection which
	/// gives it some expected behaviours from lists.
	/// </summary>
	/// <typeparam name="TElementType">The type of item held by this collection</typeparam>
	public class ObservableList<TElementType> : ObservableCollection<TElementType>, IObservableList, ICollectionViewFactory
	{
		#region ctor(s)

		public ObservableList() : base() { }
		public ObservableList(IEnumerable<TElementType> collection) : base(collection) { }
		public ObservableList(List<TElementType> list) : base(list) { }

		#endregion

		/// <summary>
		/// Calls OnCollectionChanged with a NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)
		/// as parameter. This will cause all registered listeners to rebind their lists due to setting the action
		/// to reset.
		/// </summary>
		public void Refresh()
		{
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}
		/// <summary>
		/// Raises a Replace with the stored instance as both old and new item, so views re-read it;
		/// an item not in the list raises nothing.
		/// </summary>
		public void RefreshItem(TElementType item)
		{
			int index = IndexOf(item);
			if (index != -1)
			{
				item = this[index];
				OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, item, index));
			}
		}
		public void RefreshItem(object item)
		{
			// An object of another type throws InvalidCastException.
			RefreshItem((TElementType)item);
		}

		/// <summary>
		/// Maps each added or inserted item; the result, not the argument, is stored.
		/// </summary>
		public System.Func<TElementType, TElementType> ItemFilter { get; set; }

		#region IObservableList Members

		object IObservableList.FilterItem(object item)
		{
			// Items of another type, and null, give null.
			if (item is TElementType)
				return FilterItem((TElementType)item);
			else return null;
		}
		public TElementType FilterItem(TElementType p)
		{
			if (ItemFilter == null)
				return p;
			else return ItemFilter(p);
		}

		#endregion

		/// <summary>
		/// Add and Insert both come through here; items replaced by index or passed to a
		/// constructor are stored unfiltered.
		/// </summary>
		protected override void InsertItem(int index, TElementType item)
		{
			base.InsertItem(index, FilterItem(item));
		}

		#region ICollectionViewFactory Members

		ICollectionView ICollectionViewFactory.CreateView()
		{
			return new ObservableListView(this);
		}

		#endregion
	}

	public class ConcatenatedList<TElementType> : ObservableList<TElementType>
	{
		#region ctor(s)

		/// <summary>
		/// Copies the items of every list once, in argument order; later changes to those lists are
		/// not followed.
		/// </summary>
		public ConcatenatedList(params IEnumerable<TElementType>[] lists)
			: base()
		{
			foreach (var l in lists)
				this.AddRange(l);
		}

		#endregion
	}

	#endregion
}
