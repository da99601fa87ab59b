/*
 * Extension helpers that turn strings, bound properties and named objects into WPF flow-document
 * inlines such as Run, Bold, Span and TableCell. Other helpers format and test strings, and some
 * read plain text back out of flow content. The string-based Run builders return null for null or
 * empty text, so callers can drop missing pieces. The property-based builders return BindableRun
 * objects tied to an INotifyPropertyChanged source and property path, optionally through a
 * converter or a multibinding format.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlviVik.XAMLUtilities
{
	public static class StringHelpers
	{
		public static CollectionListeningSpan<TElementType> ToSpan<TElementType>(this ObservableList<TElementType> collection, Func<ObservableList<TElementType>, IEnumerable<Inline>> converter)
		{
			return new CollectionListeningSpan<TElementType>(collection, converter);
		}
		/// <summary>
		/// Builds a Span that rebuilds its inlines whenever any bound path changes. Each parameter
		/// value is a property path string, an Inline factory, a factory taking the count of
		/// non-null inlines made so far, a factory taking the last non-null inline, or an action on
		/// the inline list. Null results are dropped, and the separator factory is passed to
		/// Alternate between the rest.
		/// </summary>
		public static Span ToConcatenatedSpan(this INotifyPropertyChanged owner, Func<Inline> separator, string[] extraPaths, params ConcatenatedSpanParameter[] parameters)
		{
			return new BindableSpan((objs) =>
			{
				List<Inline> inlines = new List<Inline>();
				int nonNullCount = 0;
				Inline lastNonNull = null;
				int stringCount = 0;
				inlines.AddRange(parameters.Select(p => p.Value)
					.Select(o => 
					{
						Inline i = null;
						// String parameters take their values from objs in order. This matches the
						// path array built below, which lists the string parameters first and the
						// extra paths after them. With parameters "Name", f, "Title", objs[0]
						// holds Name and objs[1] holds Title. A null or empty value yields no Run,
						// so it neither counts nor becomes the last inline.
						if (o is String)
							i = (objs[stringCount++] as string).ToRun();
						else if (o is Func<Inline>)
							i = (o as Func<Inline>)();
						else if (o is Func<int, Inline>)
							i = (o as Func<int, Inline>)(nonNullCount);
						else if (o is Func<Inline, Inline>)
							i = (o as Func<Inline, Inline>)(lastNonNull);
						else if (o is Action<List<Inline>>)
							(o as Action<List<Inline>>)(inlines);
						if (i != null)
						{
							++nonNullCount;
							lastNonNull = i;
						}
						return i;
					})
					.NonNull()
					.Alternate(separator));
				return inlines;
			},
			parameters.Select(p => p.Value)
				.OfType<string>()
				.Concat(extraPaths.EmptyIfNull())
				.Select(p => new Pair<object, string>(owner, p))
				.ToArray());
		}
		public static BindableRun ToRun(this INotifyPropertyChanged o, string PropertyName)
		{
			return new BindableRun(o, PropertyName);
		}
		public static BindableRun ToCapitalizedRun(this INotifyPropertyChanged o, string PropertyName)
		{
			// A null value becomes an empty string through Convert.ToString, which Capitalize
			// returns unchanged.
			return ToRun(o, PropertyName, s => Capitalize(Convert.ToString(s)));
		}
		public static BindableRun ToLowerRun(this INotifyPropertyChanged o, string PropertyName)
		{
			return ToRun(o, PropertyName, s => s != null ? Convert.ToString(s).ToLower() : null);
		}
		public static BindableRun ToRun(this INotifyPropertyChanged o, string format, string PropertyName)
		{
			return new BindableRun(o, format, PropertyName);
		}
		public static BindableRun ToRun(this INotifyPropertyChanged o, string formatString, params string[] paths)
		{
			BindableRun run = new BindableRun();
			run.DataContext = o;
			return run.SetMultibinding(() => formatString, paths);
		}
		public static BindableRun ToRun(this INotifyPropertyChanged o, Func<string> formatStringGetter, params string[] paths)
		{
			return new BindableRun() { DataContext = o }.SetMultibinding(formatStringGetter, paths);
		}
		public static BindableRun ToRun(this INotifyPropertyChanged o, string PropertyName, Func<object, string> converter)
		{
			return new BindableRun(o, PropertyName) { Converter = converter };
		}
		public static BindableRun<TElementType> ToRun<TElementType>(this INotifyPropertyChanged o, string PropertyName, Func<TElementType, string> converter)
		{
			return new BindableRun<TElementType>(o, PropertyName) { Converter = converter };
		}
		public static BindableRun<string> ToParenthesizedRun(this INotifyPropertyChanged o, string propertyName)
		{
			// Null or empty values produce no text instead of empty parentheses; "x" shows as
			// "(x)".
			return o.ToRun<string>(propertyName, s => !string.IsNullOrEmpty(s) ? string.Format("({0})", s) : null);
		}
		public static BindableRun ToRun(this INotifyPropertyChanged o, string PropertyName, SolidColorBrush brush)
		{
			return ToRun(o, PropertyName, null, brush);
		}
		public static BindableRun ToRun(this INotifyPropertyChanged o, string PropertyName, double fontsize)
		{
			return ToRun(o, PropertyName, fontsize, null);
		}
		/// <summary>
		/// The font size and brush are applied only when given, so null leaves the Run's inherited
		/// values in place.
		/// </summary>
		public static BindableRun ToRun(this INotifyPropertyChanged o, string PropertyName, double? fontsize, SolidColorBrush textcolor)
		{
			BindableRun run = new BindableRun(o, PropertyName);
			if (fontsize.HasValue)
				run.FontSize = fontsize.GetValueOrDefault();
			if (textcolor != null)
				run.Foreground = textcolor;
			return run;
		}
		public static TableCell ToCell(this Inline inline, TextAlignment alignment)
		{
			return new TableCell(new Paragraph(inline))
			{
				TextAlignment = alignment,
			};
		}
		public static TableCell ToCell(this Inline inline)
		{
			return new TableCell(new Paragraph(inline));
		}
		public static BindableRun ToRun(this INotifyPropertyChanged o, Func<object[], string> convert, params string[] Properties)
		{
			BindableRun run = new BindableRun();
			run.SetMultibinding(convert, o, Properties);
			return run;
		}
		/// <summary>
		/// References whose ReferencedObject is null are skipped, so the result can be shorter than
		/// the input.
		/// </summary>
		public static IEnumerable<string> GetNames<TReferenceType>(this IEnumerable<TReferenceType> objects) where TReferenceType : IObjectReference
		{
			return objects.Select(o => new { reference = o, referenced = o.ReferencedObject })
				.Where(a => a.referenced != null)
				.Select(a => GeneralHelpers.GetName(a.referenced));
		}
		public static Run ToRun(this INamedObject no)
		{
			return no != null ? no.Name.ToRun() : null;
		}
		public static Run ToLowerRun(this INamedObject no)
		{
			return no != null ? no.Name.ToLowerRun() : null;
		}
		/// <summary>
		/// Text that is not a whole number parses as 0. The result uses the current culture's group
		/// separator, so "1234567" becomes "1,234,567" under an English culture and "abc" becomes
		/// "0".
		/// </summary>
		public static string CommaFormat(this string s)
		{
			if (s == null)
				return string.Empty;
			int i;
			int.TryParse(s, out i);
			return string.Format("{0:#,0}", i);
		}
		public static string Capitalize(this string str)
		{
			if (string.IsNullOrEmpty(str))
				return str;
			// Only the first character is upper-cased, for example "hello world" becomes "Hello
			// world". The rest is left as it is.
			return char.ToUpper(str[0]) + str.Substring(1);
		}
		public static bool EqualsInvariant(this string s1, string s2)
		{
			return string.Equals(s1, s2, StringComparison.InvariantCultureIgnoreCase);
		}
		public static Run ToRun(this string str)
		{
			if (string.IsNullOrEmpty(str))
				return null;
			return new Run() { Text = str };
		}
		public static Bold ToBold(this string str)
		{
			if (string.IsNullOrEmpty(str))
				return null;
			Bold b = new Bold();
			b.Inlines.Add(new Run() { Text = str });
			return b;
		}
		public static Run ToLowerRun(this string str)
		{
			if (string.IsNullOrEmpty(str))
				return null;
			return new Run() { Text = str.ToLower() };
		}
		public static Run ToRun(this string str, double? fontsize, SolidColorBrush textcolor)
		{
			if (string.IsNullOrEmpty(str))
				return null;
			Run run = new Run() { Text = str };
			if (fontsize.HasValue)
				run.FontSize = fontsize.GetValueOrDefault();
			if (textcolor != null)
				run.Foreground = textcolor;
			return run;
		}
		public static Run ToRun(this string str, SolidColorBrush textcolor)
		{
			if (string.IsNullOrEmpty(str))
				return null;
			Run run = new Run() { Text = str };
			if (textcolor != null)
				run.Foreground = textcolor;
			return run;
		}
		public static string ToTitleCase(this string str)
		{
			if (str != null)
				return CultureInfo.CurrentCulture.TextInfo.ToTitleCase(str);
			return null;
		}
		/// <summary>
		/// Capitalizes only when nothing precedes the item, for example the first entry of a list
		/// built in sequence.
		/// </summary>
		public static string CapitalizeIfFirst(this string str, int precedingItems)
		{
			if (precedingItems != 0)
				return str;
			return str.Capitalize();
		}
		public static string ConcatNonNull(this string str, string concat)
		{
			return str != null ? str + concat : null;
		}
		public static bool IsNullOrEmpty(this string str)
		{
			return string.IsNullOrEmpty(str);
		}
		public static bool HasValue(this string str)
		{
			return !string.IsNullOrEmpty(str);
		}
		/// <summary>
		/// Only the empty string counts: null is not empty here, unlike IsNullOrEmpty.
		/// </summary>
		public static bool IsEmpty(this string str)
		{
			return str == string.Empty;
		}
		public static string FormatNonEmpty(this string str, string inputString)
		{
			// Because null passes the IsEmpty test, a null string is still formatted, with an
			// empty placeholder: null.FormatNonEmpty("[{0}]") gives "[]", while "" gives "".
			if (!str.IsEmpty())
				return string.Format(inputString, str);
			return string.Empty;
		}
		public static string Parenthesize(this string str, string pre, string post)
		{
			// Null or empty input yields an empty string rather than a bare pair of delimiters;
			// "a" gives "(a)".
			return !str.IsNullOrEmpty() ? string.Format("{0}{1}{2}",pre,str,post) : string.Empty;
		}
		public static string Parenthesize(this string str)
		{
			return str.Parenthesize("(", ")");
		}
		public static string Join(string sep, params string[] arr)
		{
			// Null and empty parts are dropped before joining, so Join(", ", "a", null, "b") gives
			// "a, b" without a doubled separator.
			return string.Join(sep, arr.Where(s => !s.IsNullOrEmpty()).ToArray());
		}
		public static string ToStringSafe(this object obj)
		{
			if (obj == null)
				return string.Empty;
			else
				return obj.ToString();
		}
		public static string ToStringSafe<TElementType>(this Nullable<TElementType> i, string NumberFormat) where TElementType : struct, IFormattable
		{
			if (i.HasValue)
				return i.Value.ToString(NumberFormat,null);
			else
				return string.Empty;
		}
		public static TElementType NullIf<TElementType>(this TElementType s, Func<TElementType, bool> f) where TElementType : class
		{
			return f(s) ? null : s;
		}
		public static string RemoveString(this string str, out bool contains, params string[] targets)
		{
			contains = false;
			foreach(string s in targets)
			{
				// contains becomes true once any target is found. Each target is tested against
				// the string already stripped of earlier targets. Every removal also trims the
				// result, so "foo bar" with target "bar" gives "foo" and contains true.
				contains = contains ? contains : str.Contains(s);
				str = str.Replace(s, string.Empty).Trim();
			}
			return str;
		}
		/// <summary>
		/// Flattens an inline to plain text. A LineBreak becomes a newline, and a Span is flattened
		/// recursively. Any other inline type yields a message that names its type instead of
		/// throwing.
		/// </summary>
		public static string GetString(this Inline i)
		{
			if (i is LineBreak)
				return "\n";
			if (i is Run)
				return (i as Run).Text;
			if (i is Span)
			{
				string text = string.Empty;
				foreach (Inline inl in (i as Span).Inlines)
					text += inl.GetString();
				return text;
			}
			return string.Format("Unsuppported type {0}", i.GetType());
		}
		public static string GetString(this Paragraph p)
		{
			string str = string.Empty;
			foreach (Inline i in p.Inlines)
				str += i.GetString();
			return str;				
		}
		public static string GetString(this Section s)
		{
			string str = string.Empty;
			// The flag starts false and turns true after the first block, so a newline goes
			// between blocks but not before the first one. Blocks "a", "b", "c" give "a\nb\nc".
			bool first = false;
			foreach (Block b in s.Blocks)
			{
				if (first)
					str += "\n";
				first = true;
				str += b.GetString();
			}
			return str;
		}
		/// <summary>
		/// Only Section and Paragraph are read, a Section through its nested blocks; other block
		/// types yield a message that names the type.
		/// </summary>
		public static string GetString(this Block b)
		{
			if (b is Section)
				return (b as Section).GetString();
			if (b is Paragraph)
				return (b as Paragraph).GetString();
			return string.Format("Unsuppported type {0}", b.GetType());
		}
		public static string GetString(this RichTextBox box)
		{
			string str = string.Empty;
			// Joins the document's top-level blocks with the same newline rule as a Section.
			bool first = false;
			foreach (Block b in box.Document.Blocks)
			{
				if (first)
					str += "\n";
				first = true;
				str += b.GetString();
			}
			return str;
		}
	}
}
