using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Xml;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// State of one text export: the HTML body being written, the RTF group tree being built, the
	/// stack of enclosing backgrounds and the CSS class names of known styles.
	/// </summary>
	public class TextSerializerContext
	{
		public TextSerializerContext(XmlWriter body)
		{
			Body = body;
			RtfRoot = new RtfGroup();
			RtfInsertionStack = new Stack<RtfGroup>();
			RtfInsertionStack.Push(RtfRoot);
			BackgroundColor = new Stack<Brush>();
			StyleReferences = new Dictionary<Style, string>();
		}

		public XmlWriter Body { get; private set; }

		public RtfGroup RtfRoot { get; private set; }

		public Stack<RtfGroup> RtfInsertionStack { get; private set; }

		/// <summary>
		/// The innermost open RTF group.
		/// </summary>
		public RtfGroup RtfInsertionPoint
		{
			get { return RtfInsertionStack.Peek(); }
		}

		public Stack<Brush> BackgroundColor { get; private set; }

		/// <summary>
		/// CSS class names by style; styles not listed are written without a class.
		/// </summary>
		public Dictionary<Style, string> StyleReferences { get; private set; }

		public void PushRtfGroup()
		{
			RtfGroup group = new RtfGroup();
			RtfInsertionPoint.Items.Add(group);
			RtfInsertionStack.Push(group);
		}

		public string GetStyleReference(Style style)
		{
			string name;
			return StyleReferences.TryGetValue(style, out name) ? name : null;
		}
	}

	public abstract class RtfItem
	{
	}

	/// <summary>
	/// An RTF group ("{...}") holding control words, text and nested groups.
	/// </summary>
	public class RtfGroup : RtfItem, IRtfDestination
	{
		public RtfGroup()
		{
			Items = new List<RtfItem>();
		}

		public List<RtfItem> Items { get; private set; }

		IList IRtfDestination.Items
		{
			get { return Items; }
		}
	}

	/// <summary>
	/// An RTF control word such as \par or \fs24.
	/// </summary>
	public class RtfControlWord : RtfItem
	{
		public RtfControlWord(string word, int? parameter)
		{
			Word = word;
			Parameter = parameter;
		}

		public string Word { get; private set; }

		public int? Parameter { get; private set; }
	}

	public class RtfText : RtfItem
	{
		public RtfText(string text)
		{
			Text = text;
		}

		public string Text { get; private set; }
	}
}
