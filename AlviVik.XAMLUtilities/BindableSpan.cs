/*
 * Spans whose inline content is rebuilt from data. One listens to an observable list's collection
 * changes and regenerates all of its inlines on each change. The other converts a bound value, or
 * the result of several bindings, into inlines whenever its dependency property changes.
 */
namespace AlviVik.XAMLUtilities
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Data;
	using System.Windows.Documents;
	using System.Windows.Markup;

	public class CollectionListeningSpan<TElementType> : Span
	{
		private System.Func<ObservableList<TElementType>, IEnumerable<Inline>> _Converter;

		public CollectionListeningSpan(ObservableList<TElementType> list, System.Func<ObservableList<TElementType>, IEnumerable<Inline>> converter)
		{
			// The listener is registered before the first conversion; the key carries both the
			// span and the list so the static handler can reach them.
			WeakEventHelpers.AddCollectionChangedListener(list, new EventKey(true, this, list), CollectionChanged);
			Converter = converter;
			DoConverstion(list);
		}

		public void DoConverstion(ObservableList<TElementType> list)
		{
			// Each call clears and refills Inlines in full. Without a converter every list element
			// is cast to Inline, and Cast throws InvalidCastException for any element that is not
			// one.
			if (Converter == null)
			{
				Inlines.Clear();
				Inlines.AddRange(list.Cast<Inline>());
			}
			else
			{
				Inlines.Clear();
				Inlines.AddRange(Converter(list).NonNull());
			}
		}

		public System.Func<ObservableList<TElementType>, IEnumerable<Inline>> Converter
		{
			get { return _Converter; }
			set { _Converter = value; }
		}

		private static void CollectionChanged(object sender, EventKey key, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Indexes 0 and 1 follow the order in which the constructor passed the span and the
			// list into the EventKey.
			var span = key.GetValue<CollectionListeningSpan<TElementType>>(0);
			var list = key.GetValue<ObservableList<TElementType>>(1);

			if (list != null)
				span.DoConverstion(list);
		}
	}

	public class BindableSpan : Span
	{
		public static readonly System.Windows.DependencyProperty InlineDPProperty =
			System.Windows.DependencyProperty.Register("InlineDP", typeof(object), typeof(BindableSpan),
			new System.Windows.UIPropertyMetadata(null, InlineDPChanged));
		public object InlineDP
		{
			get { return GetValue(InlineDPProperty); }
			set { SetValue(InlineDPProperty, value); }
		}
		private static void InlineDPChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			var span = sender as BindableSpan;
			// Old inlines are removed before the new value is rendered, whichever branch runs.
			span.Inlines.Clear();
			if (span.Converter == null)
				span.AddToEnd(e.NewValue == null ? null : e.NewValue.ToString().ToRun());
			else
				span.Inlines.AddRange(span.Converter(e.NewValue).EmptyIfNull().NonNull());
		}

		public System.Func<object, IEnumerable<Inline>> Converter { get; set; }

		#region ctor(s)

		/// <summary>
		/// The default converter passes through values that are already inline sequences; anything
		/// else becomes null.
		/// </summary>
		public BindableSpan() : base() { Converter = o => o as IEnumerable<Inline>; }

		#endregion

		/// <summary>
		/// This constructor does not chain to the default one, so Converter stays null and the
		/// bound value is rendered from its ToString text.
		/// </summary>
		public BindableSpan(object o, string path) { SetInlineBinding(o, path); }
		public void SetInlineBinding(object o, string path)
		{
			var binding = new Binding();
			binding.Source = o;
			binding.Path = new System.Windows.PropertyPath(path);
			SetBinding(InlineDPProperty, binding);
			Inlines.Clear();
			if (Converter == null)
				this.AddToEnd(InlineDP == null ? null : InlineDP.ToString().ToRun());
			else
				Inlines.AddRange(Converter(InlineDP).EmptyIfNull().NonNull());
		}

		public BindableSpan(System.Func<object[], IEnumerable<Inline>> action, params Pair<object, string>[] bindings) : this() { SetMultibinding(action, bindings); }
		public BindableSpan SetMultibinding(System.Func<object[], IEnumerable<Inline>> action, params Pair<object, string>[] bindings)
		{
			var multiBind = new MultiBinding();
			multiBind.Mode = BindingMode.OneWay;
			multiBind.Bindings.AddRange(
				bindings.Select(p => new Binding()
				{
					Source = p.First,
					Path = new System.Windows.PropertyPath(p.Second)
				}).ToArray()
			);
			// The delegate's result goes into InlineDP, where the cast converter set by the
			// chaining constructor passes it through as inlines.
			multiBind.Converter = new DelegateMultiBindingConverter<IEnumerable<Inline>>()
			{
				DelegateConverter = action
			};
			SetBinding(InlineDPProperty, multiBind);
			return this;
		}

	}
}
