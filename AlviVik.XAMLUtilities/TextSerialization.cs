using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;

namespace AlviVik.XAMLUtilities
{
	/// <summary>
	/// Finds the text serializer of a document element by its type or nearest base type.
	/// </summary>
	public static class TextSerialization
	{
		private static readonly Dictionary<Type, ITextSerializer> serializers = new Dictionary<Type, ITextSerializer>
		{
			{ typeof(FlowDocument), new FlowDocumentTextSerializer() },
			{ typeof(Section), new SectionTextSerializer() },
			{ typeof(Paragraph), new ParagraphTextSerializer() },
			{ typeof(Span), new SpanTextSerializer() },
			{ typeof(Bold), new BoldTextSerializer() },
			{ typeof(Run), new RunTextSerializer() },
			{ typeof(Hyperlink), new HyperlinkTextSerializer() },
		};

		public static void Serialize(DependencyObject obj, TextSerializerContext context)
		{
			for (Type type = obj.GetType(); type != null; type = type.BaseType)
			{
				ITextSerializer serializer;
				if (serializers.TryGetValue(type, out serializer))
				{
					serializer.Serialize(obj, context);
					return;
				}
			}
		}
	}

	/// <summary>
	/// The handlers that write dependency properties as text attributes; properties without a
	/// registered handler are not written.
	/// </summary>
	public static class TextAttributeMapping
	{
		private static readonly Dictionary<DependencyProperty, ITextAttributeHandler> handlers = new Dictionary<DependencyProperty, ITextAttributeHandler>();

		public static void RegisterTextAttributeHandler(DependencyProperty property, ITextAttributeHandler handler)
		{
			handlers[property] = handler;
		}

		public static ITextAttributeHandler GetTextAttributeHandler(DependencyProperty property)
		{
			ITextAttributeHandler handler;
			return property != null && handlers.TryGetValue(property, out handler) ? handler : null;
		}
	}
}
