/*
 * Builds text elements whose content follows data bindings. An extension method binds any text
 * element property to a source path. A generic Run keeps its Text in step with a bound dependency
 * property, using an optional converter and a format string. Multibinding helpers combine several
 * sources into that one property through a delegate-backed converter.
 */
namespace AlviVik.XAMLUtilities
{
	using System;
	using System.Linq;
	using System.Windows.Data;
	using System.Windows.Documents;
	using System.Windows.Markup;

	public static class RunBindingHelpers
	{
		/// <summary>
		/// The binding uses the property's default mode, and the same element is returned so calls
		/// can be chained.
		/// </summary>
		public static TextElement SetBinding(this TextElement element, System.Windows.DependencyProperty prop,
				object o, string path)
		{
			var binding = new Binding();
			binding.Source = o;
			binding.Path = new System.Windows.PropertyPath(path);
			element.SetBinding(prop, binding);
			return element;
		}
	}

	public class DelegateMultiBindingConverter<TReturnType> : IMultiValueConverter
	{
		public System.Func<object[], TReturnType> DelegateConverter { get; set; }

		#region IMultiValueConverter Members

		/// <summary>
		/// Forwards the bound values straight to the delegate; a null DelegateConverter throws on
		/// the first conversion. Converting back is not supported, so these converters suit one-way
		/// bindings only.
		/// </summary>
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return DelegateConverter(values);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}

	/// <summary>
	/// Bindings target TextDP; each change of TextDP is pushed into Text, through Converter when
	/// one is set, otherwise through ToString, and then through the format. A null value without a
	/// converter gives null Text.
	/// </summary>
	public class BindableRun<TElementType> : Run
	{
		public static readonly System.Windows.DependencyProperty TextDPProperty =
			System.Windows.DependencyProperty.Register("TextDP", typeof(TElementType), typeof(BindableRun<TElementType>),
			new System.Windows.UIPropertyMetadata(default(TElementType), TextDPChanged));
		public TElementType TextDP
		{
			get { return (TElementType)GetValue(TextDPProperty); }
			set { SetValue(TextDPProperty, value); }
		}
		/// <summary>
		/// Example: with format "Total: {0}", no converter and a new value of 42, Text becomes
		/// "Total: 42". With a converter, the converter's string is formatted instead, and null
		/// values are passed to it too.
		/// </summary>
		private static void TextDPChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			var run = sender as BindableRun<TElementType>;
			if (run.Converter == null)
				run.Text = e.NewValue == null ? null : string.Format(run._format, e.NewValue.ToString());
			else
				run.Text = string.Format(run._format, run.Converter((TElementType)e.NewValue));
		}

		public System.Func<TElementType, string> _Converter;
		public System.Func<TElementType, string> Converter
		{
			get { return _Converter; }
			// Setting the converter re-renders Text at once from the current TextDP, so changing
			// it after binding takes effect without waiting for a source change.
			set
			{
				_Converter = value;
				if (Converter == null)
					Text = TextDP == null ? null : string.Format(_format, TextDP.ToString());
				else
					Text = string.Format(_format, Converter(TextDP));
			}
		}

		#region ctor(s)

		public BindableRun() { _format = "{0}"; }
		public BindableRun(object o, string path) : this(o, "{0}", path) { }
		/// <summary>
		/// _format is set before binding because SetBinding can raise TextDPChanged immediately,
		/// and string.Format throws on a null format.
		/// </summary>
		public BindableRun(object o, string format, string path)
		{
			_format = format;
			SetTextBinding(o, path);
		}

		#endregion

		string _format;

		public void SetTextBinding(object o, string path)
		{
			var binding = new Binding();
			binding.Source = o;
			binding.Path = new System.Windows.PropertyPath(path);
			SetBinding(TextDPProperty, binding);
			// Text is rebuilt here as well, covering the case where the bound value equals the
			// current TextDP and no change callback fires.
			if (Converter == null)
				Text = TextDP == null ? null : string.Format(_format, TextDP.ToString());
			else
				Text = string.Format(_format, Converter(TextDP));
		}

	}

	public class BindableRun : BindableRun<object>
	{
		#region ctor(s)

		public BindableRun() : base() { }
		public BindableRun(object o, string path) : base(o, "{0}", path) { }
		public BindableRun(object o, string format, string path) : base(o, format, path) { }

		#endregion

		#region Alternate Constructor(s)

		public void SetMultibinding(System.Func<object[], string> action, object o, params string[] paths)
		{
			// Every path is bound against the same source object o.
			SetMultibinding(action, paths.Select(p => new Pair<object, string>(o, p)).ToArray());
		}

		public BindableRun SetMultibinding(System.Func<object[], string> action, params Pair<object, string>[] bindings)
		{
			// With no bindings, the run is returned unchanged and keeps any earlier binding.
			if (bindings.Length == 0) return this;
			var multiBind = new MultiBinding();
			multiBind.Mode = BindingMode.OneWay;
			multiBind.Bindings.AddRange(
				bindings.Select(p => new Binding()
				{
					Source = p.First,
					Path = new System.Windows.PropertyPath(p.Second)
				}).ToArray()
			);
			multiBind.Converter = new DelegateMultiBindingConverter<string>()
			{
				DelegateConverter = action
			};
			// The converter's string lands in TextDP, so TextDPChanged still wraps it in the run's
			// own format.
			SetBinding(TextDPProperty, multiBind);
			return this;
		}

		public BindableRun SetMultibinding(System.Func<string> formatStringGetter, params string[] bindingPaths)
		{
			var multiBind = new MultiBinding();
			multiBind.Mode = BindingMode.OneWay;
			// Bindings built from a path alone have no Source, so they resolve against the run's
			// data context.
			multiBind.Bindings.AddRange(
				bindingPaths.Select(p => new Binding(p)).Cast<BindingBase>().ToArray()
			);
			multiBind.Converter = new DelegateMultiBindingConverter<string>()
			{
				DelegateConverter = delegate(object[] objs)
				{
					// The format is fetched on every conversion, so it can change between updates.
					// For example, "{0} of {1}" with values 3 and 10 gives "3 of 10", and a null
					// format gives null.
					var formatString = formatStringGetter();
					if (formatString == null) return null;
					else return string.Format(formatString, objs);
				}
			};
			SetBinding(TextDPProperty, multiBind);
			return this;
		}

		#endregion

	}
}
