/*
 * Turns a WPF flow-document tree into tagged markup written to context.Body, while adding matching
 * RTF items at the context's RTF insertion point. Each element serializer decides whether the
 * element needs its own tag and collects attribute handlers from its local values, extra
 * properties and style setters. It then writes a class attribute for a named style and serializes
 * the body, with container types passing each child back to TextSerialization.Serialize. Text
 * elements push their background onto a context stack while they are serialized, so children can
 * see the nearest one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using Paragraph = System.Windows.Documents.Paragraph;
using Hyperlink = System.Windows.Documents.Hyperlink;
using BlockUIContainer = System.Windows.Documents.BlockUIContainer;
using List = System.Windows.Documents.List;
using Run = System.Windows.Documents.Run;
using Section = System.Windows.Documents.Section;
using Span = System.Windows.Documents.Span;

namespace AlviVik.XAMLUtilities
{
    public abstract class BaseTextSerializer<TObjectType> : ITextSerializer
        where TObjectType : DependencyObject
    {
        public abstract void Serialize(TObjectType obj, TextSerializerContext context);

        void ITextSerializer.Serialize(DependencyObject obj, TextSerializerContext context)
        {
            // Adapts the untyped interface call to the typed overload; passing an object of
            // another type throws InvalidCastException.
            Serialize((TObjectType)obj, context);
        }
    }

    public partial class ContentElementSerializer<TElementType> : BaseTextSerializer<TElementType>
        where TElementType : FrameworkContentElement
    {
        /// <summary>
        /// Wraps the enumerator so its local value entries can feed LINQ queries; entries are read
        /// lazily, on each enumeration.
        /// </summary>
        private static IEnumerable<LocalValueEntry> GetLocalValues(TElementType element)
        {
            LocalValueEnumerator enumerator = element.GetLocalValueEnumerator();
            while (enumerator.MoveNext()) 
                yield return enumerator.Current;
        }

        protected virtual bool IsEmpty(TElementType obj) { return false;  }
        /// <summary>
        /// A tag is required at the root or when the parent is not of the element's own type or a
        /// type derived from it. A Span inside a Span needs none, while a Bold inside a plain Span
        /// does, because Bold is not assignable from Span.
        /// </summary>
        protected virtual bool CheckRequireTag(TElementType obj)
        {
            DependencyObject parent = LogicalTreeHelper.GetParent(obj);
            return parent == null || !obj.GetType().IsAssignableFrom(parent.GetType());
        }

        public override void Serialize(TElementType obj, TextSerializerContext context)
        {
            // The attribute list is gathered before the empty check; a non-empty list, or a style
            // written as a class, forces a tag even when CheckRequireTag says none is needed.
            var properties = GetSerializableProperties(obj, context);

            if (IsEmpty(obj))
                return;

            Style style = obj.GetValue(FrameworkElement.StyleProperty) as Style;
            // properties is a lazy query, so Any() here runs it once and SerializeAttributes runs
            // it again. A named style forces a tag so the class attribute written in
            // SerializeStyle has an element of its own.
            string tag = (properties.Any() || CheckRequireTag(obj) || (style != null && context.GetStyleReference(style) != null)) ? this.GetTagName(obj, context) : null;

            if (tag != null)
            {
                context.Body.WriteStartElement(this.GetTagName(obj, context));
                // Paired with the stack pop below under the same tag check, so element nesting and
                // RTF grouping stay balanced.
                context.PushRtfGroup();
            }

            // Attributes and the class attribute are written before any body content, since they
            // belong to the start element.
            this.SerializeAttributes(obj, context, properties);
            this.SerializeStyle(obj, context);
            context.Body.WriteString("");
            this.SerializeBody(obj, context);

            if (tag != null)
            {
                context.Body.WriteEndElement();
                context.RtfInsertionStack.Pop();
            }
        }

        /// <summary>
        /// Writes nothing when the style is unset or the context has no reference name for it.
        /// </summary>
        private void SerializeStyle(TElementType obj, TextSerializerContext context)
        {
            Style style = obj.GetValue(FrameworkElement.StyleProperty) as Style;
            if (style != null)
            {
                string styleName = context.GetStyleReference(style);
                if (styleName != null)
                {
                    context.Body.WriteAttributeString("class", styleName);
                }
            }
        }

        protected virtual void SerializeBody(TElementType obj, TextSerializerContext context) { }

        /// <summary>
        /// Subclasses can return extra handler and property pairs, which are appended after the
        /// local values.
        /// </summary>
        protected virtual IEnumerable<KeyValuePair<ITextAttributeHandler, object>> GetExtraProperties(TextSerializerContext context)
        {
            yield break;
        }

        private void SerializeAttributes(TElementType obj, TextSerializerContext context,
            IEnumerable<KeyValuePair<ITextAttributeHandler, object>> properties)
        {
            // Distinct drops repeated handler and property pairs, such as a property set locally
            // and also by a style setter. Each remaining property is then read with GetValue, so
            // its effective value is used whatever its source.
            var values = from data in properties.Distinct()
                         let property = data.Value as DependencyProperty
                         select new
                                {
                                    data,
                                    interimValue = obj.GetValue(property)
                                };

            // Grouping by the handler's attribute type combines several properties that feed one
            // attribute. For example, two properties mapping to the same type give one
            // ApplyFinalValue call on the first handler, with both values.
            var sameValues = values.GroupBy(a => a.data.Key.AttributeType,
                                            a => new { data = a.data, interimValue = a.interimValue });

            foreach (var hm in from hmdata in sameValues
                               let handler = hmdata.First().data.Key
                               select new { handler, hmdata })
            {
                hm.handler.ApplyFinalValue(obj, context, from hm2 in hm.hmdata select hm2.interimValue);
            }
        }

        protected virtual string GetTagName(TElementType obj, TextSerializerContext context)
        {
            // Used unless overridden; the subclasses below return fixed HTML-style names.
            return obj.DependencyObjectType.Name;
        }

        private IEnumerable<KeyValuePair<ITextAttributeHandler, object>> GetSerializableProperties(TElementType obj,
                                                                                                   TextSerializerContext context)
        {
            var eliminateDefaults = from entry in GetLocalValues(obj)
                                    let property = entry.Property
                                    select new
                                           {
                                               entry,
                                               property
                                           };

            var valueSources = from a in eliminateDefaults
                               select new
                                      {
                                          a,
                                          valueSource = DependencyPropertyHelper.GetValueSource(obj, a.property)
                                      };

            var handlers = from a in valueSources
                           select new
                                  {
                                      a,
                                      handler = TextAttributeMapping.GetTextAttributeHandler(a.a.property)
                                  };

            // Only properties that TextAttributeMapping has a handler for are kept, and the pair
            // stores the property itself; its value is read later in SerializeAttributes.
            var properties = from a in handlers.Where(a => a.handler != null)
                             select new KeyValuePair<ITextAttributeHandler, object>(a.handler, a.a.a.property);

            // Materialised once, since the combined sequence is enumerated more than once.
            KeyValuePair<ITextAttributeHandler, object>[] extraProperties = this.GetExtraProperties(context).ToArray();

            var setterHandlers = from setter in GetStyleSetters(obj, context)
                                 select new
                                        {
                                            setter,
                                            handler = TextAttributeMapping.GetTextAttributeHandler(setter.Property)
                                        };

            var setterProperties = from a in setterHandlers.Where(a => a.handler != null)
                                   select new KeyValuePair<ITextAttributeHandler, object>(a.handler, a.setter.Property);

            // Order is local values, then extra properties, then style setters; that order decides
            // which handler comes first in each attribute group.
            return properties.Concat(extraProperties).Concat(setterProperties);
        }
    }

    public abstract class TextElementSerializer<TElementType> : ContentElementSerializer<TElementType>
        where TElementType : TextElement
    {
        public override void Serialize(TElementType obj, TextSerializerContext context)
        {
            // The push and pop bracket base.Serialize, so serializers of child elements see this
            // background on top of the stack, and the stack returns to its previous state
            // afterwards.
            if (obj.Background != null)
                context.BackgroundColor.Push(obj.Background);
            base.Serialize(obj, context);
            if(obj.Background != null)
                context.BackgroundColor.Pop();
        }
      
        protected override bool IsEmpty(TElementType obj)
        {
            // An element with no text between its content start and end counts as empty, so it
            // writes no tag, attributes or body. Run relies on this, while the block and span
            // serializers below override it with child counts.
            return string.IsNullOrEmpty(new TextRange(obj.ContentStart, obj.ContentEnd).Text);
        }
    }

    public class FlowDocumentTextSerializer : ContentElementSerializer<FlowDocument>
    {
        protected override void SerializeBody(FlowDocument obj, TextSerializerContext context)
        {
            foreach (Block child in obj.Blocks)
            {
                TextSerialization.Serialize(child, context);
            }
        }
      
        protected override string GetTagName(FlowDocument obj, TextSerializerContext context) { return "div"; }
        protected override bool IsEmpty(FlowDocument obj)
        {
            // A document with no blocks produces nothing at all.
            return (obj.Blocks.Count == 0);
        }
    }

    public class SectionTextSerializer : TextElementSerializer<Section>
    {
        protected override void SerializeBody(Section obj, TextSerializerContext context)
        {
            foreach (Block child in obj.Blocks)
            {
                TextSerialization.Serialize(child, context);
            }
        }
        protected override string GetTagName(Section obj, TextSerializerContext context) { return "div"; }
        protected override bool IsEmpty(Section obj)
        {
            return (obj.Blocks.Count == 0);
        }
    }

    public class ParagraphTextSerializer : TextElementSerializer<Paragraph>
    {
        protected override void SerializeBody(Paragraph obj, TextSerializerContext context)
        {
            foreach (Inline child in obj.Inlines)
            {
                TextSerialization.Serialize(child, context);
            }
            // The par control word follows the inlines so the paragraph mark comes after its text
            // in the RTF; an empty paragraph returns earlier and adds no par.
            context.RtfInsertionPoint.Items.Add(new RtfControlWord("par", null));
        }
        
        protected override string GetTagName(Paragraph obj, TextSerializerContext context) { return "div"; }
        protected override bool IsEmpty(Paragraph obj)
        {
            return obj.Inlines.Count == 0;
        }
    }

    public class SpanTextSerializer : TextElementSerializer<Span>
    {
        protected override void SerializeBody(Span obj, TextSerializerContext context)
        {
            foreach (Inline child in obj.Inlines)
            {
                TextSerialization.Serialize(child, context);
            }
        }
        protected override string GetTagName(Span obj, TextSerializerContext context) { return "span"; }
        protected override bool IsEmpty(Span obj)
        {
            return obj.Inlines.Count == 0;
        }
    }

    /// <summary>
    /// Reuses the span body and emptiness rules, changing only the tag name.
    /// </summary>
    public class BoldTextSerializer : SpanTextSerializer
    {
        protected override string GetTagName(Span obj, TextSerializerContext context) { return "b"; }
    }

    public class RunTextSerializer : TextElementSerializer<Run>
    {
        protected override string GetTagName(Run obj, TextSerializerContext context)
        {
            return "span";
        }
        protected override void SerializeBody(Run obj, TextSerializerContext context)
        {
            context.Body.WriteString(obj.Text);
            // The same text goes to both the markup body and the RTF output.
            context.RtfInsertionPoint.Items.Add(new RtfText(obj.Text));
        }
        /// <summary>
        /// With no tag forced, a Run gets a span only when it has mapped attributes or a named
        /// style; otherwise its text is written straight into the parent.
        /// </summary>
        protected override bool CheckRequireTag(Run obj) { return false; }
    }

    public class HyperlinkTextSerializer : SpanTextSerializer
    {
        /// <summary>
        /// Only the tag name differs from a span.
        /// </summary>
        protected override string GetTagName(Span obj, TextSerializerContext context) { return "a"; }
    }
}
