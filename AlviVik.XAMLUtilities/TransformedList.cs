/*
 * Mirrors an observable source list as a list of transformed elements and keeps the two in step in
 * both directions. Source changes arrive through a collection-changed listener and are pushed into
 * this list with Transform. Changes to this list run the optional ToAdd and ToRemove callbacks,
 * then are pushed back to the source with Untransform. A shared updating counter stops the echo: a
 * push that starts while another is running is skipped.
 */
using System;
using System.Collections;
using System.Collections.Specialized;

namespace AlviVik.XAMLUtilities
{
	public class TransformedList<TElementType> : ObservableList<TElementType>, ITransformedList
	{
		public IObservableList SourceList { get; set; }
		public Func<object, TElementType, TElementType> Transform { get; set; }
		public Func<TElementType, object, object> Untransform { get; set; }
		public Action<TransformedList<TElementType>, TElementType> ToAdd { get; set; }
		public Action<TransformedList<TElementType>, TElementType> ToRemove { get; set; }

		/// <summary>
		/// A nesting depth rather than a flag, so an inner update that ends doesn't clear an outer
		/// one.
		/// </summary>
		private int updating;

		public bool IsUpdating
		{
			get
			{
				return updating > 0;
			}
			set
			{
				if (value)
				{
					updating++;
				}
				else
				{
					updating--;
				}
			}
		}

		public TransformedList(IObservableList sourceList, Func<object, TElementType, TElementType> transform,
			Func<TElementType, object, object> untransform, Action<TransformedList<TElementType>, TElementType> add, Action<TransformedList<TElementType>, TElementType> remove)
		{
			SourceList = sourceList;
			Transform = transform;
			Untransform = untransform;
			ToAdd = add;
			ToRemove = remove;
			WeakEventHelpers.AddCollectionChangedListener(sourceList, new EventKey(true, this), SourceCollectionChanged);
			// A synthetic Reset fills this list from the source's current contents.
			SourceCollectionChanged(sourceList,
				new EventKey(true, this),
				new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		private void Update(bool skipIfInUpdate, Action action)
		{
			// Pushes pass true and are skipped while an update runs. The callback block in
			// OnCollectionChanged passes false, so it still runs inside a push.
			if (skipIfInUpdate
				&& IsUpdating)
			{
				return;
			}
			IsUpdating = true;
			try
			{
				action();
			}
			finally
			{
				IsUpdating = false;
			}
		}
		private static void SourceCollectionChanged(object sender, EventKey key, NotifyCollectionChangedEventArgs e)
		{
			// The handler is static and reaches the list only through the event key.
			var list = key.GetValue<TransformedList<TElementType>>(0);
			list.PushChange(e, list.SourceList, list, list.ReplaceElement, list.Transform, list.Untransform);
		}

		private void PushChange<TSourceElement, TTargetElement>(NotifyCollectionChangedEventArgs e, IObservableList source,
			IObservableList target, Action<TSourceElement, int> replace, 
			Func<TSourceElement, TTargetElement, TTargetElement> transform, Func<TTargetElement, TSourceElement, TSourceElement> untransform)
		{
			Update(true, () =>
			{
				// With no transform for this direction (a one-way list), only removals are pushed.
				if (transform == null && e.Action != NotifyCollectionChangedAction.Remove)
					return;
				switch (e.Action)
				{
					case NotifyCollectionChangedAction.Add:
						// Each new item is read from the source at its own index, not taken from
						// e.NewItems.
						for (int i = 0; i < e.NewItems.Count; i++)
						{
							// PadAndInsert allows a start index past the current end of this list;
							// within the list the item is inserted, not put in place of another.
							var added = transform((TSourceElement)source[i + e.NewStartingIndex], default(TTargetElement));
							if (i + e.NewStartingIndex < target.Count)
								target.Insert(i + e.NewStartingIndex, added);
							else
								target.PadAndInsert(i + e.NewStartingIndex, added);
						}
						break;
					case NotifyCollectionChangedAction.Remove:
						// Removes at the same index repeatedly, since each removal shifts the
						// later items down. The count check keeps a shorter target from throwing.
						for (int i = 0; i < e.OldItems.Count; i++)
						{
							if (target.Count > e.OldStartingIndex)
							{
								target.RemoveAt(e.OldStartingIndex);
							}
						}
						break;
					case NotifyCollectionChangedAction.Replace:
						// Only the first new item is replaced, at the index found again in the
						// source.
						replace((TSourceElement)e.NewItems[0], source.IndexOf(e.NewItems[0]));
						break;
					case NotifyCollectionChangedAction.Reset:
						target.Clear();
						foreach (var element in source)
						{
							target.Add(transform((TSourceElement)element, default(TTargetElement)));
						}
						break;
					default:
						break;
				}
			});
		}

		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			Update(false, () =>
			{
				if (e.Action == NotifyCollectionChangedAction.Remove
										&& ToRemove != null)
				{
					foreach (var item in e.OldItems)
					{
						if (item != null)
						{
							ToRemove(this, (TElementType)item);
						}
					}
				}
				if (e.Action == NotifyCollectionChangedAction.Add
					&& ToAdd != null)
				{
					foreach (var item in e.NewItems)
					{
						if (item != null)
						{
							ToAdd(this, (TElementType)item);
						}
					}
				}
			});

			// The base notification goes out first. The change is then pushed to the source with
			// the functions swapped, so Untransform maps elements back. With Untransform null,
			// only removals reach the source.
			base.OnCollectionChanged(e);
			this.PushChange(e, this, SourceList, ReplaceSourceElement, Untransform, Transform);
		}

		public void PushReplacement(TElementType item)
		{
			int index = this.IndexOf(item);
			if (index != -1)
			{
				this.PushChange(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, item, index),
					this, SourceList, ReplaceSourceElement, Untransform, Transform);
			}
		}

		protected virtual void ReplaceSourceElement(TElementType element, int index)
		{
			try
			{
				if (Untransform != null)
				{
					object newValue = Untransform(element, SourceList[index]);
					// Reference comparison: the source slot is written only when Untransform
					// returns a different object.
					if (newValue != SourceList[index])
					{
						((IList)SourceList)[index] = newValue;
					}
				}
			}
			catch { }//Untransform may not work
		}
		
		protected virtual void ReplaceElement(object element, int index)
		{
			TElementType oldValue = default(TElementType);
			// Past the end of this list the old value is default, so Transform receives no
			// existing element.
			if (this.Count > index)
			{
				oldValue = this[index];
			}
			this[index] = Transform(element, oldValue);
		}
	}
}
