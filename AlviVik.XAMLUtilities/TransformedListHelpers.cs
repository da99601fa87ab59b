/*
 * Builds TransformedList views over observable lists: an ID list resolved into elements,
 * flow-document Blocks for each item, and view-model wrappers that follow their models. View-model
 * lists set each wrapper's owner and parent list when it is added and clear them on removal. They
 * also listen for Model changes on each wrapper, so a new model is written back to the source
 * through PushReplacement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using System.ComponentModel;
using System.Collections;

namespace AlviVik.XAMLUtilities
{
	public static class TransformedListHelpers
	{
		public static TransformedList<TElementType> Transform<TElementType>(this IObservableList list,
			Func<object, TElementType, TElementType> transform, Func<TElementType, object, object> untransform)
		{
			return new TransformedList<TElementType>(list, transform, untransform, null, null);
		}

		public static TransformedList<TElementType> Transform<TElementType>(this IObservableList list,
			Func<object, TElementType, TElementType> transform, Func<TElementType, object, object> untransform,
			Action<TransformedList<TElementType>, TElementType> add, Action<TransformedList<TElementType>, TElementType> remove)
		{
			return new TransformedList<TElementType>(list, transform, untransform, add, remove);
		}

		public static TransformedList<TElementType> FindByID<TElementType>(this ObservableList<string> idList, IEnumerable<TElementType> elementStore)
			where TElementType : IDataItem
		{
			// Untransform returns the element's ID, so changes made to the element list write IDs
			// back into the ID list.
			return idList.Transform<TElementType>((o, i) => ListHelpers.FindByID<TElementType>(elementStore, (string)o),
				(element, oldValue) => element.ID);
		}

		public static Block GetSummaryBlock(this IObservableList list, SummaryOptions options)
		{
			Section section = new Section();
			section.DataContext = list;
			section.SetBlockContents(Transform<Block>(list,
				(o, old) => FormattingHelpers.GetSummaryBlock((ICreateSummary)o, options),
				(b, old) => b.DataContext));
			return section;
		}

		public static Block GetView(this IObservableList list, Func<object, Block> transform)
		{
			Section section = new Section();
			section.SetBlockContents(list.Transform<Block>((o,old)=>
				{
					var block = transform(o);
					if (block != null)
					{
						// The source item is stored on the block so the reverse mapping can read
						// it back.
						block.SetValue(Block.DataContextProperty, o);
					}
					return block;
				},
				(o, old) => o.GetValue(Block.DataContextProperty)));
			section.BindIsVisible(list, "Count");
			return section;
		}

		public static TransformedList<TElementType> GetViewModel<TElementType>(this IObservableList list, object owner)
			where TElementType : IWrapperViewModel
		{
			return GetViewModel<TElementType>(list, owner, (a) => { });
		}

		public static TransformedList<TElementType> GetViewModel<TElementType>(this IObservableList list, object owner, Action<TElementType> viewSetup)
			where TElementType : IWrapperViewModel
		{
			// viewSetup runs each time a wrapper enters the list, after its owner and Model
			// listener are set.
			return GetViewModel<TElementType>(list, owner, (sourceElement, oldView) =>
				{
					// On Replace the existing wrapper is kept and given the new model. On Add and
					// Reset no old wrapper is passed, so the wrapper type needs a public
					// constructor that takes the model.
					if (oldView != null)
					{
						oldView.Model = sourceElement;
						return oldView;
					}
					else
					{
						return (TElementType)Activator.CreateInstance(typeof(TElementType), sourceElement);
					}
				}, viewSetup);
		}

		public static TransformedList<TElementType> GetViewModel<TElementType>(this IObservableList list, object owner, Func<object, TElementType, TElementType> create)
			where TElementType : IWrapperViewModel
		{
			return GetViewModel<TElementType>(list, owner, create, (a) => { });
		}

		public static TransformedList<TElementType> GetViewModel<TElementType>(this IObservableList list, object owner, Func<object, TElementType, TElementType> create, Action<TElementType> add)
			where TElementType : IWrapperViewModel
		{
			// The same key is used to add and remove the Model listener, so a removal finds the
			// listener registered on add.
			object listenerKey = new object();//needs to be one key for all listeners from this list so they don't interfere
			TransformedList<TElementType> returnList = list.Transform<TElementType>(create, (element, oldValue) => element.Model,
				(transformedList, model) =>
				{
					if(model is IListedObject)
					{
						((IListedObject)model).ParentList = transformedList;
					}
					model.Owner = owner;
					WeakEventHelpers.AddPropertyChangedListener((INotifyPropertyChanged)model, new EventKey(true, transformedList, listenerKey), "Model", GetModelViewItemModelChangedListener<TElementType>());
					add(model);
				},
				(transformedList, model) =>
				{
					model.Owner = null;
					if (model is IListedObject)
					{
						((IListedObject)model).ParentList = null;
					}
					WeakEventHelpers.RemovePropertyChangedListener((INotifyPropertyChanged)model, new EventKey(true, transformedList, listenerKey), "Model");
				});
			return returnList;
		}

		private static EventListenerHandler<PropertyChangedEventArgs> GetModelViewItemModelChangedListener<TElementType>()
			where TElementType : IWrapperViewModel
		{
			return (sender, key, e) =>
				{
					TransformedList<TElementType> list = key.GetValue<TransformedList<TElementType>>(0);
					// Model changes made while the list is pushing are ignored. Others are pushed
					// to the source as a replacement of the wrapper's slot.
					if(!list.IsUpdating)
					{
						key.GetValue<TransformedList<TElementType>>(0).PushReplacement((TElementType)sender);
					}
				};
		}
	}
}
