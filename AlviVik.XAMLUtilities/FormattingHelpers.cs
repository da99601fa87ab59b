using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Controls;
using System.Text;
using System.Reflection;
using System.Windows.Media.Media3D;
using Hyperlink = System.Windows.Documents.Hyperlink;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// Provides helper methods for formatting various types of inline objects
    /// </summary>
    public static class FormattingHelpers
    {
        static Func<Inline> runFactory;
        static Func<Inline> lineBreakFactory;
        static Func<string, TableCell> infoCellFactory;

        /// <summary>
        /// Gets an inline object corresponding <paramref name="info"/>
        /// </summary>
        public static Inline GetHeader(this ISupportInfo info)
        {
            var owner = info.GetOwner<IApplicationViewModel>();

            // Shows a clickable link only when there is both an owning view model that can show
            // the info and an info object to show. Otherwise it falls back to plain text.
            if (owner != null && info.InfoObject != null)
            {
                return new Hyperlink(info.ToRun("Name"))
                {
                    Command = owner.InfoView.ShowInfoCommand,
                    CommandParameter = info
                };
            }

            return info.ToRun("Name");
        }

        /// <summary>
        /// Sets <paramref name="key"/> as the static resource key used for the <see cref="FrameworkElement.Style"/> property
        /// on <paramref name="element"/>
        /// </summary>
        public static TElementType SetStyleReference<TElementType>(this TElementType element, object key)
            where TElementType : DependencyObject
        {
            return element.SetPropertyReference(FrameworkElement.StyleProperty, key);
        }

        /// <summary>
        /// Sets <paramref name="key"/> as the static resource key used for the <paramref name="prop"/> property
        /// on <paramref name="element"/>
        /// </summary>
        public static TElementType SetPropertyReference<TElementType>(this TElementType element, DependencyProperty prop, object key)
            where TElementType : DependencyObject
        {
            // A null key removes any local value or resource reference so the property falls back
            // to its default or style. Elements that are neither FrameworkElement nor
            // FrameworkContentElement are returned unchanged.
            if (key == null)
            {
                element.ClearValue(prop);
                return element;
            }

            if (element is FrameworkElement)
            {
                ((FrameworkElement)(object)element).SetResourceReference(prop, key);
            }
            else if (element is FrameworkContentElement)
            {
                ((FrameworkContentElement)(object)element).SetResourceReference(prop, key);
            }

            return element;
        }

        /// <summary>
        /// Sets the <paramref name="color"/> of the foreground of <paramref name="inline"/>
        /// </summary>
        public static Inline SetFontColor(this Inline inline, Color color)
        {
            return inline.SetFontColor(new SolidColorBrush(color));
        }

        /// <summary>
        /// Sets the <paramref name="brush"/> of the foreground of <paramref name="inline"/>
        /// </summary>
        public static Inline SetFontColor(this Inline inline, Brush brush)
        {
            if (brush == null) return inline;

            // The brush is set on the Span and also pushed down into each nested Run or Span, so
            // children that have their own Foreground still take the new colour. Inlines that are
            // neither a Span nor a Run are left unchanged.
            if (inline is Span)
            {
                var span = (Span)inline;

                span.Foreground = brush;

                foreach (var _inline in span.Inlines)
                    _inline.SetFontColor(brush);
            }
            else if (inline is Run)
            {
                ((Run)inline).Foreground = brush;
            }

            return inline;
        }

        /// <summary>
        /// Sets the <paramref name="weight"/> of the font of <paramref name="element"/>
        /// </summary>
        public static TElementType SetFontWeight<TElementType>(this TElementType element, FontWeight weight)
            where TElementType : TextElement
        {
            element.FontWeight = weight;
            return element;
        }

        /// <summary>
        /// Sets the <paramref name="Size"/> of the font of <paramref name="inline"/>
        /// </summary>
        public static Inline SetFontSize(this Inline inline, double? Size)
        {
            if (Size == null) return inline;

            // Pushes the size into children in the same way as SetFontColor. A null size leaves
            // everything unchanged.
            if (inline is Span)
            {
                var span = (Span)inline;

                span.FontSize = Size.Value;

                foreach (var _inline in span.Inlines)
                    _inline.SetFontSize(Size);
            }
            else if (inline is Run)
            {
                ((Run)inline).FontSize = Size.Value;
            }

            return inline;
        }

        /// <summary>
        /// Returns an inline object separating non-null <paramref name="inlines"/> by parentheses and the specified <paramref name="separator"/>, or null of
        /// <paramref name="inlines"/> is empty
        /// </summary>
        public static Inline Parenthesize(string separator, params Inline[] inlines)
        {
            if (inlines.Length > 0)
            {
                var span = JoinEntries(() => StringHelpers.ToRun(separator), inlines);
                if (span != null)
                {
                    // Any separator runs that JoinEntries inserted are kept inside the
                    // parentheses, for example "(a, b)".
                    return new Span() { Inlines = { "(", span, ")" } };
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a copy of <paramref name="summary"/> in string form containing summaries obtained by caling <paramref name="summaryGetter"/>
        /// on all of the entries in <paramref name="values"/> and separating them by commas preceded by header and by semicolons
        /// </summary>
        public static Inline Summary<TValueType>(this TextSummary summary, string header, Func<TValueType, Inline> summaryGetter, params IEnumerable<TValueType>[] values)
            where TValueType : INotifyPropertyChanged
        {
            return Summary<TValueType>(header, summaryGetter, values);
        }

        /// <summary>
        /// Returns a copy of a string containing summaries obtained by caling <paramref name="summaryGetter"/>
        /// on all of the entries in <paramref name="values"/> and separating them by commas preceded by header and by semicolons
        /// </summary>
        public static Inline Summary<TValueType>(string header, Func<TValueType, Inline> summaryGetter, params IEnumerable<TValueType>[] values)
        {
            // Entries within one collection are joined with ", ", and the collections are joined
            // with "; ". For example, {a,b} and {c} give "a, b; c". A collection that yields
            // nothing becomes null and is skipped by the outer join, so no doubled "; " appears.
            var value = JoinEntries(
                () => new Run("; "),
                values
                    .Select(vs =>
                        JoinEntries(
                            () => new Run(", "),
                            vs.Select(v => summaryGetter(v))
                                .ToArray()
                            )
                        )
                    .ToArray()
                );

            // When no entries exist at all, no header is produced.
            if (value == null) return null;

            return Header(header, value);
        }

        /// <summary>
        /// Returns a copy of <paramref name="header"/> with a space at the end preceding <paramref name="content"/>, or null if <paramref name="content"/> is null
        /// </summary>
        public static Inline Header(this string header, Inline content)
        {
            return Header(new Bold(StringHelpers.ToRun(string.Format("{0} ", header))), content);
        }

        /// <summary>
        /// Returns a span containing <paramref name="header"/> and <paramref name="content"/> with one space, or null if <paramref name="content"/> is null
        /// </summary>
        public static Inline Header(this Inline header, Inline content)
        {
            if (content == null) return content;

            return new Span() { Inlines = { header, content } };
        }

        /// <summary>
        /// Returns an inline object consisting of non-null <paramref name="inlines"/> concatenated together by line breaks
        /// </summary>
        public static Span JoinLines(this Inline[] inlines)
        {
            return JoinEntries(() => new LineBreak(), inlines);
        }

        /// <summary>
        /// Returns an inline object consisting of non-null <paramref name="inlines"/> concatenated together by nothing
        /// </summary>
        public static Span JoinEntries(params Inline[] inlines)
        {
            return JoinEntries(() => new Run(), inlines);
        }

        /// <summary>
        /// Returns an inline object consisting of non-null <paramref name="inlines"/> concatenated together by separators created by <paramref name="separator"/>
        /// </summary>
        public static Span JoinEntries(Func<Inline> separator, params Inline[] inlines)
        {
            var sum = new Span();

            // Null inputs are dropped before the separators are inserted between the remaining
            // items. For example, entries (a, null, b) with a ", " separator give a, ", ", b. The
            // factory is called once for each separator, so every gap gets its own fresh Inline,
            // since an Inline can belong to only one parent.
            foreach (var inline in inlines.NonNull().Alternate(() => separator()))
            {
                sum.Inlines.Add(inline);
            }

            // If every input was null, or none were given, the result is null rather than an empty
            // Span. Callers such as Summary and Parenthesize rely on this to omit the whole piece.
            if (sum.Inlines.Count == 0) return null;

            return sum;
        }

        /// <summary>
        /// Each item converted, with the blanks around them filled: blank(default, first) before
        /// the first item, blank(a, b) between neighbours and blank(last, default) after the last;
        /// with no items, only blank(default, default).
        /// </summary>
        public static IEnumerable<Inline> FillBlanks<T>(this IEnumerable<T> items, Func<T, Inline> convert, Func<T, T, Inline> blank)
        {
            T previous = default(T);
            foreach (T item in items)
            {
                yield return blank(previous, item);
                yield return convert(item);
                previous = item;
            }
            yield return blank(previous, default(T));
        }

        /// <summary>
        /// Appends each of the non-null inlines in this list to <paramref name="span"/> and then returns <paramref name="span"/>
        /// </summary>
        public static Span AddToEnd(this Span span, params Inline[] inlines)
        {
            if (span != null)
            {
                span.Inlines.AddRange(inlines.NonNull());
            }

            return span;
        }

        /// <summary>
        /// Used as a value for the attached property that stores the 0-based index of a table row within a group
        /// </summary>
        public static readonly DependencyProperty RowIndexProperty = DependencyProperty.RegisterAttached(
            "RowIndex",
            typeof(int),
            typeof(FormattingHelpers),
            new UIPropertyMetadata(
                0,
                null,
                CoerceRowIndex
                )
            );

        /// <summary>
        /// Reflection handle to a non-public TableRow field. Its value is null if the field is not
        /// present.
        /// </summary>
        static FieldInfo rowIndexField = typeof(TableRow).GetField("_parentIndex", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Gets the 0-based index of a table row within a group
        /// </summary>
        public static int GetRowIndex(DependencyObject obj)
        {
            return (int)obj.GetValue(RowIndexProperty);
        }

        /// <summary>
        /// Sets the 0-based index of a table row within a group
        /// </summary>
        public static void SetRowIndex(DependencyObject obj, int value)
        {
            obj.SetValue(RowIndexProperty, value);
        }

        /// <summary>
        /// Ignores the value it was given and returns the row's actual position in its parent
        /// TableRowGroup. For example, the third row added reads as 2 whatever value is set. It
        /// assumes obj is a TableRow; a row not yet in a group keeps the value it was given.
        /// </summary>
        static object CoerceRowIndex(DependencyObject obj, object newValue)
        {
            var row = obj as TableRow;
            var rowGroup = row.Parent as TableRowGroup;

            return rowGroup == null ? newValue : rowGroup.Rows.IndexOf(row);
        }

        /// <summary>
        /// The section whose contents hold a block
        /// </summary>
        public static readonly DependencyProperty ParentSectionProperty = DependencyProperty.RegisterAttached(
            "ParentSection",
            typeof(Section),
            typeof(FormattingHelpers),
            new UIPropertyMetadata(
                null
                )
            );

        /// <summary>
        /// Gets the section whose contents hold a block
        /// </summary>
        public static Section GetParentSection(Block obj)
        {
            return (Section)obj.GetValue(ParentSectionProperty);
        }

        /// <summary>
        /// Sets the section whose contents hold a block
        /// </summary>
        public static void SetParentSection(Block obj, Section value)
        {
            obj.SetValue(ParentSectionProperty, value);
        }

        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.RegisterAttached(
            "IsVisible",
            typeof(bool),
            typeof(FormattingHelpers),
            new UIPropertyMetadata(
                true,
                IsVisibleChanged
                )
            );

        /// <summary>
        /// Gets whether a block is shown within its parent section
        /// </summary>
        public static bool GetIsVisible(this Block obj)
        {
            return (bool)obj.GetValue(IsVisibleProperty);
        }

        /// <summary>
        /// Sets whether a block is shown within its parent section
        /// </summary>
        public static void SetIsVisible(Block obj, bool value)
        {
            obj.SetValue(IsVisibleProperty, value);
        }

        /// <summary>
        /// Changing a block's IsVisible rebuilds the whole section it was last placed in. A block
        /// that was never placed in a section is ignored.
        /// </summary>
        static void IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var block = sender as Block;
            var section = GetParentSection(block);

            if (section != null)
            {
                RepopulateBlockContents(section, GetBlockContents(section));
            }
        }

        /// <summary>
        /// Used as a value for the attached property that holds the contents of a <see cref="Section"/>
        /// </summary>
        public static readonly DependencyProperty BlockContentsProperty = DependencyProperty.RegisterAttached(
            "BlockContents",
            typeof(IEnumerable<Block>),
            typeof(FormattingHelpers),
            new UIPropertyMetadata(
                null,
                BlockContentsChanged
                )
            );

        /// <summary>
        /// Gets the contents of a <see cref="Section"/>
        /// </summary>
        public static IEnumerable<Block> GetBlockContents(this Section obj)
        {
            return (IEnumerable<Block>)obj.GetValue(BlockContentsProperty);
        }

        /// <summary>
        /// Sets the contents of a <see cref="Section"/>
        /// </summary>
        public static void SetBlockContents(this Section obj, IEnumerable<Block> value)
        {
            obj.SetValue(BlockContentsProperty, value);
        }

        static void BlockContentsChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var section = sender as Section;
            var newValue = e.NewValue as IEnumerable<Block>;

            // Detaches the weak collection-changed listener from the previous list before
            // attaching one to the new list. Without this, edits to an old list would keep
            // rebuilding this section.
            if ((e.OldValue as IObservableList) is var oldOl && oldOl != null)
            {
                WeakEventHelpers.RemoveCollectionChangedListener(oldOl, new EventKey(true, sender, oldOl));
            }

            if ((newValue as IObservableList) is var newOl && newOl != null)
            {
                WeakEventHelpers.AddCollectionChangedListener(newOl, new EventKey(true, sender, newOl), BlockContents_CollectionChanged);
            }

            // A null new value leaves the current Blocks in place. Only non-null lists trigger a
            // rebuild.
            if (newValue != null)
            {
                RepopulateBlockContents(section, newValue);
            }
        }

        /// <summary>
        /// Rebuilds section.Blocks from the source list: clears it, then adds back only the
        /// non-null blocks that are visible, skipping nested sections with no blocks. This runs on
        /// every change to the source list or to a child's IsVisible, so the whole section is
        /// rebuilt each time.
        /// </summary>
        static void RepopulateBlockContents(Section section, IEnumerable<Block> blocks)
        {
            // Records whether the section was empty before the rebuild. A parent only needs
            // rebuilding when this state flips, because the parent filters out empty child
            // sections.
            var wasEmpty = section.Blocks.Count == 0;
            section.Blocks.Clear();

            if (blocks != null)
            {
                var shown = blocks.NonNull().Where(
                    (b) =>
                    {
                        // The filter lambda also prepares each block. It records the parent
                        // section so an IsVisible change can find the section to rebuild, and it
                        // hands down the data context. These side effects run for every non-null
                        // block, including those filtered out, so hidden blocks still trigger a
                        // rebuild when they become visible.
                        SetParentSection(b, section);

                        // The data context is inherited only when the block has none of its own. A
                        // block that was given a context through BindIsVisible keeps it.
                        if (b.DataContext == null)
                        {
                            b.DataContext = section.DataContext;
                        }

                        // A binding that is not yet active may not have pushed its value. It is
                        // refreshed here so that GetIsVisible below reads the bound result and not
                        // the default of true.
                        var bindingExp = BindingOperations.GetBindingExpression(b, IsVisibleProperty);

                        if (bindingExp != null && bindingExp.Status != BindingStatus.Active)
                        {
                            bindingExp.UpdateTarget();
                        }

                        var multiBindingExp = BindingOperations.GetMultiBindingExpression(b, IsVisibleProperty);

                        if (multiBindingExp != null && multiBindingExp.Status != BindingStatus.Active)
                        {
                            multiBindingExp.UpdateTarget();
                        }

                        // A nested section counts only if its own rebuild left it with blocks.
                        // This is why the emptiness flip check below has to propagate upward.
                        return GetIsVisible(b) && (!(b is Section) || ((Section)b).Blocks.Count > 0);
                    }).ToArray();

                // A binding refreshed above can change IsVisible and rebuild this section
                // re-entrantly, so whatever that rebuild added is cleared before adding.
                section.Blocks.Clear();
                section.Blocks.AddRange(shown);
            }

            // When this section flips between empty and non-empty, the parent's filter result for
            // it changes, so the parent is rebuilt too. This can recurse up the chain of sections
            // that have BlockContents set.
            if (wasEmpty != (section.Blocks.Count == 0))
            {
                var parent = GetParentSection(section);
                if (parent != null && GetBlockContents(parent) != null)
                    RepopulateBlockContents(parent, GetBlockContents(parent));
            }
        }

        static void BlockContents_CollectionChanged(object sender, EventKey key, NotifyCollectionChangedEventArgs e)
        {
            // The section is read back from the event key. Index 0 is the sender that was stored
            // when the listener was registered.
            var section = key.GetValue<Section>(0);
            RepopulateBlockContents(section, GetBlockContents(section));
        }

        /// <summary>
        /// Used as a value for the attached property that holds the contents of <see cref="ContentControl"/>, <see cref="TextBlock"/>,
        /// <see cref="Paragraph"/>, or <see cref="Span"/>
        /// </summary>
        public static readonly DependencyProperty InlineContentsProperty = DependencyProperty.RegisterAttached(
            "InlineContents",
            typeof(Inline),
            typeof(FormattingHelpers),
            new UIPropertyMetadata(
                null,
                InlineContentsChanged
                )
            );

        /// <summary>
        /// Gets the contents of a <see cref="ContentControl"/>, <see cref="TextBlock"/>, <see cref="Paragraph"/>, or <see cref="Span"/>
        /// </summary>
        public static Inline GetInlineContents(this DependencyObject obj)
        {
            return (Inline)obj.GetValue(InlineContentsProperty);
        }

        /// <summary>
        /// Sets the contents of a <see cref="ContentControl"/>, <see cref="TextBlock"/>, <see cref="Paragraph"/>, or <see cref="Span"/>
        /// </summary>
        public static void SetInlineContents(this DependencyObject obj, Inline value)
        {
            obj.SetValue(InlineContentsProperty, value);
        }

        static void InlineContentsChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var newValue = e.NewValue as Inline;

            if (newValue != null)
            {
                if (sender is Paragraph)
                {
                    ReplaceInlines(((Paragraph)sender).Inlines, newValue);
                }
                else if (sender is Span)
                {
                    ReplaceInlines(((Span)sender).Inlines, newValue);
                }
                else if (sender is TextBlock)
                {
                    ReplaceInlines(((TextBlock)sender).Inlines, newValue);
                }
                else if (sender is ContentControl)
                {
                    ((ContentControl)sender).Content = new TextBlock(newValue);
                }
            }
        }

        static void ReplaceInlines(InlineCollection collection, Inline inline)
        {
            collection.Clear();
            collection.Add(inline);
        }

        /// <summary>
        /// Returns a table suitable for entering general information
        /// </summary>
        public static Table CreateInfoTable()
        {
            var table = new Table();
            table.SetResourceReference(Block.StyleProperty, "InfoTableStyle");

            table.RowGroups.Add(new TableRowGroup());

            return table;
        }

        /// <summary>
        /// Returns a row suitable for entering in general information
        /// </summary>
        public static TableRow CreateInfoHeaderRow(params string[] values)
        {
            var row = CreateInfoRow(values);
            // The header style is applied after the cells are created, so header rows hold the
            // same cells as ordinary info rows and differ only by style.
            row.SetResourceReference(TableRow.StyleProperty, "HeaderRowStyle");

            return row;
        }

        /// <summary>
        /// Returns a row suitable for entering general information
        /// </summary>
        public static TableRow CreateInfoRow(params string[] values)
        {
            var row = new TableRow();
            row.Cells.AddRange(values.Select((v) => CreateInfoCell(v)));

            return row;
        }

        /// <summary>
        /// Returns a cell suitable for entering general information
        /// </summary>
        public static TableCell CreateInfoCell(string value)
        {
            return CreateInfoCell(new Run(value));
        }

        /// <summary>
        /// Returns a cell suitable for entering general information
        /// </summary>
        public static TableCell CreateInfoCell(Inline value)
        {
            return new TableCell(new Paragraph(value));
        }

        /// <summary>
        /// The smallest width that can be set with a 96 DPI monitor
        /// </summary>
        public static double MinDpiWidth
        {
            // 1/250 of a unit is used as a LineHeight that is as small as possible, so line height
            // does not add space to the table rows.
            get { return 1 / 250.0; }
        }

        /// <summary>
        /// Returns a table containing <paramref name="width"/> and <paramref name="height"/> columns and rows filled with <paramref name="elements"/> and
        /// then calling <paramref name="for_each"/> on each data enty
        /// </summary>
        public static Table CreateTable(int width, int height, Action<Paragraph, int, int> for_each, params Inline[] elements)
        {
            var table = new Table()
            {
                CellSpacing = 0,
                LineHeight = MinDpiWidth,
                BorderThickness = new Thickness()
            };

            table.RowGroups.Add(new TableRowGroup());

            // A single enumerator is shared across all cells and advanced after each one, filling
            // rows left to right and top to bottom. Once the elements run out, or for a null
            // element, the cell gets an empty paragraph.
            var enumerator = elements.GetEnumerator();

            var hasElement = enumerator.MoveNext();

            // height counts down, so the row argument passed to for_each runs from the original
            // height down to 1 rather than from 0 upward.
            for (; height > 0; height--)
            {
                var row = new TableRow();
                table.RowGroups[0].Rows.Add(row);

                for (int i = 0; i < width; i++, hasElement = enumerator.MoveNext())
                {
                    var paragraph = hasElement && enumerator.Current != null ? new Paragraph(enumerator.Current as Inline) : new Paragraph();
                    for_each?.Invoke(paragraph, i, height);
                    
                    row.Cells.Add(new TableCell(paragraph) { BorderThickness = new Thickness() });
                }
            }

            return table;
        }

        /// <summary>
        /// A single shared converter instance is used by every boolean binding made here.
        /// </summary>
        static IValueConverter booleanConverter = new BooleanConverter();

        /// <summary>
        /// Links <paramref name="obj"/>'s <paramref name="property"/> to <paramref name="path"/> by way of <see cref="BooleanConverter"/> if necessary
        /// </summary>
        public static TObjectType BindToBoolean<TObjectType>(this TObjectType obj, DependencyProperty property, string path)
            where TObjectType : DependencyObject
        {

            BindingOperations.SetBinding(
                obj,
                property,
                new Binding(path) { Converter = booleanConverter, IsAsync = false }
                );

            return obj;
        }

        /// <summary>
        /// Links <paramref name="obj"/>'s <paramref name="property"/> to all of <paramref name="paths"/> by way of a <see cref="MultiBinding"/>, where
        /// <c>property = paths.Any(x => Convert(x))</c>
        /// </summary>
        public static TObjectType BindToBoolean<TObjectType>(this TObjectType obj, DependencyProperty property, params string[] paths)
            where TObjectType : DependencyObject
        {
            var multiBinding = new MultiBinding()
            {
                Converter = new DelegateMultiBindingConverter<bool>()
                {
                    DelegateConverter = (values) => values.Select(v => (bool)booleanConverter.Convert(v, typeof(bool), null, null)).Any(b => b)
                }
            };

            multiBinding.Bindings.AddRange(paths.Select((s) => new Binding(s)));

            BindingOperations.SetBinding(
                obj,
                property,
                multiBinding
                );

            return obj;
        }

        /// <summary>
        /// Links <paramref name="obj"/>'s <see cref="IsVisibleProperty"/> to <paramref name="path"/> by way of <see cref="BooleanConverter"/> if necessary
        /// </summary>
        public static TObjectType BindIsVisible<TObjectType>(this TObjectType obj, INotifyPropertyChanged dataContext, string path) where TObjectType : DependencyObject
        {
            // The data context is set before the binding, so the new binding resolves against it.
            // A null context leaves the inherited one in place.
            if (dataContext != null)
                obj.SetValue(Block.DataContextProperty, dataContext);

            return obj.BindToBoolean(IsVisibleProperty, path);
        }

        /// <summary>
        /// Links <paramref name="obj"/>'s <see cref="IsVisibleProperty"/> to all of <paramref name="paths"/> by way of a <see cref="MultiBinding"/>, where
        /// <c>IsVisibleProperty =  paths.Any(x => Convert(x))</c>
        /// </summary>
        public static TObjectType BindIsVisible<TObjectType>(this TObjectType obj, INotifyPropertyChanged dataContext, params string[] paths) where TObjectType : DependencyObject
        {
            if (dataContext != null)
                obj.SetValue(Block.DataContextProperty, dataContext);

            return obj.BindToBoolean(IsVisibleProperty, paths);
        }

        /// <summary>
        /// Sets the <see cref="Block.TextAlignment"/> property of <paramref name="block"/>
        /// </summary>
        public static TBlockType SetAlignment<TBlockType>(this TBlockType block, TextAlignment alignment)
            where TBlockType : Block
        {
            block.TextAlignment = alignment;
            return block;
        }

        /// <summary>
        /// Returns a summary of this model wrapped in a container which supports presentation as a stand-alone document
        /// </summary>
        public static Section GetSummaryBlock(this ICreateSummary summary, SummaryOptions options)
        {
            return new SummaryBlockHolder(summary, options).GetSummarySection();
        }

        /// <summary>
        /// Creates a deep copy of <paramref name="document"/>.
        /// </summary>
        public static FlowDocument CreateCopy(this FlowDocument document)
        {
            // The copy is made by round-tripping through XAML, so only state that XamlWriter
            // serializes survives. Bindings and attached values that are not serialized are lost.
            string xamlString = XamlWriter.Save(document);
            // Load the XamlString into a new FlowDocument.
            return (XamlReader.Parse(xamlString) as FlowDocument);
        }

        /// <summary>
        /// Gets a boolean value which indicates whether or nto this block should be wrapped in a table when moved to a <see cref="TextSummary"/>
        /// </summary>
        public static bool GetWrapInTable(this Block obj)
        {
            return (bool)obj.GetValue(WrapInTableProperty);
        }

        /// <summary>
        /// Sets a boolean value which indicates whether or nto this block should be wrapped in a table when moved to a <see cref="TextSummary"/>
        /// </summary>
        public static TBlockType SetWrapInTable<TBlockType>(this TBlockType obj, bool value)
            where TBlockType : Block
        {
            obj.SetValue(WrapInTableProperty, value);
            return obj;
        }

        /// <summary>
        /// A boolean value which indicates whether or nto this block should be wrapped in a table when moved to a <see cref="TextSummary"/>
        /// </summary>
        public static readonly DependencyProperty WrapInTableProperty = DependencyProperty.RegisterAttached(
            "WrapInTable",
            typeof(bool),
            typeof(FormattingHelpers),
            new FrameworkPropertyMetadata(
                false,
                FrameworkPropertyMetadataOptions.Inherits
                )
            );

        /// <summary>
        /// A <see cref="Vector"/> containing the spacing of child elements
        /// </summary>
        public static Vector GetChildSpacing(DependencyObject obj)
        {
            return (Vector)obj.GetValue(ChildSpacingProperty);
        }

        /// <summary>
        /// A <see cref="Vector"/> containing the spacing of child elements
        /// </summary>
        public static void SetChildSpacing(DependencyObject obj, Vector value)
        {
            obj.SetValue(ChildSpacingProperty, value);
        }

        private static void ChildSpacingChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var items = obj as ItemsControl;
            var v = (Vector)e.NewValue;

            // A new StatusChanged handler is added on each change of the property, and each one
            // captures the spacing value it was given. Once containers are generated, every item
            // except the first gets a left and top margin equal to the vector, which spaces the
            // items from the ones before them.
            items.ItemContainerGenerator.StatusChanged += (a, b) =>
            {
                if (items.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    for (int i = 1; i < items.Items.Count; i++)
                    {
                        var item = items.ItemContainerGenerator.ContainerFromIndex(i) as FrameworkElement;
                        item.Margin = new Thickness(v.X, v.Y, 0, 0);
                    }
            };
        }

        public static readonly DependencyProperty ChildSpacingProperty = DependencyProperty.RegisterAttached(
            "ChildSpacing",
            typeof(Vector),
            typeof(FormattingHelpers),
            new UIPropertyMetadata(
                new Vector(),
                ChildSpacingChanged
                )
            );

        /// <summary>
        /// Stuffs a block into a table
        /// </summary>
        public static Table ToTable(this Block b)
        {
            return new Table()
            {
                LineHeight = MinDpiWidth,
                BorderThickness = new Thickness(),
                RowGroups =
                {
                    new TableRowGroup()
                    {
                        Rows =
                        {
                            new TableRow()
                            {
                                Cells =
                                {
                                    new TableCell(b) {BorderThickness = new Thickness() }
                                }
                            }
                        }
                    }
                }
            };
        }


        /// <summary>
        /// Returns the contents of <paramref name="blocks"/>
        /// </summary>
        public static IEnumerable<Paragraph> FlattenBlocks(this IEnumerable<Block> blocks)
        {
            foreach (var block in blocks)
            {
                foreach (var paragraph in block.FlattenBlocks())
                {
                    yield return paragraph;
                }
            }
        }

        /// <summary>
        /// Returns the contents of <paramref name="element"/>
        /// </summary>
        public static IEnumerable<Paragraph> FlattenBlocks(this TextElement element)
        {
            // A Paragraph yields itself. Sections, tables and table cells are walked recursively,
            // including tables nested within them. Other block types, such as lists, yield
            // nothing.
            if (element is Paragraph)
            {
                yield return element as Paragraph;
                yield break;
            }

            if (element is Table)
            {
                foreach (var cell in (element as Table).RowGroups.SelectMany(g => g.Rows).SelectMany(r => r.Cells))
                {
                    foreach (var paragraph in cell.FlattenBlocks())
                    {
                        yield return paragraph;
                    }
                }
                yield break;
            }

            BlockCollection blocks;

            if (element is Section)
            {
                blocks = (element as Section).Blocks;
            }
            else if (element is TableCell)
            {
                blocks = (element as TableCell).Blocks;
            }
            else
            {
                yield break;
            }

            foreach (var block in blocks)
            {
                if (block is Paragraph)
                {
                    yield return block as Paragraph;
                }
                else if (block is Section)
                {
                    foreach (var paragraph in (block as Section).FlattenBlocks())
                    {
                        yield return paragraph;
                    }
                }
                else if (block is Table)
                {
                    foreach (var paragraph in (block as Table).FlattenBlocks())
                    {
                        yield return paragraph;
                    }
                }
            }
        }
    }
}
