/*
 * Builds a summary Span from lines of inlines and makes it expire: once any object or collection
 * it listens to raises a change, the span removes all its listeners and invalidates the summarized
 * property on the model's data source. Callers add lines and listeners, then call GetSummary once,
 * which hands the listener lists over to the span. Its change handlers hold the span only through
 * weak references, and a finalizer still removes the listeners if it is never disposed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Documents;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// Represents a summary line for a given property that auto-updates whenever the property or relevant other properties change.
    /// The relevant properties are tracked by subscribing to PropertyChanged events for all relevant children and also to CollectionChanged
    /// for any collections that may be present to pick up new entries. This class should only be used from the UI thread, but should work regardless
    /// even if it isn't.
    /// </summary>
    public class TextSummary : NotifyPropertyChangedBase
    {
        private class SummarySpan : Span, IDisposable
        {
            public SummarySpan(INotifyPropertyChanged model, PropertyUpdatePropertyData property, List<INotifyPropertyChanged> things, List<INotifyCollectionChanged> collections)
            {
                Things = things;
                Collections = collections;
                Model = model;
                Property = property;
            }

            public List<INotifyCollectionChanged> Collections { get; private set; }
            public List<INotifyPropertyChanged> Things { get; private set; }
            public INotifyPropertyChanged Model { get; set; }
            public PropertyUpdatePropertyData Property { get; set; }

            /// <summary>
            /// Runs on the finalizer thread, so the cleanup is posted to the span's dispatcher;
            /// passing false removes listeners without invalidating the property.
            /// </summary>
            ~SummarySpan()
            {
                Dispatcher.BeginInvoke(new Action<bool>(Dispose), false);
            }

            public void Dispose()
            {
                Dispose(true);
            }

            public void Dispose(bool disposing)
            {
                if (Things != null)
                {
                    lock (Things)
                    {
                        // The check is repeated inside the lock so that only the first of several
                        // Dispose calls removes the listeners and invalidates; later calls find
                        // Things null.
                        if (Things != null)
                        {
                            var key = new EventKey(true, this);
                            foreach (INotifyPropertyChanged thing in Things)
                            {
                                WeakEventHelpers.RemovePropertyChangedListener(thing, key, "");
                            }

                            foreach (var collection in Collections)
                            {
                                WeakEventHelpers.RemoveCollectionChangedListener(collection, key);
                            }

                            Things = null;

                            if (disposing)
                            {
                                // Queued instead of run inline, at the highest dispatcher
                                // priority, so it runs soon after the current handler returns.
                                Dispatcher.BeginInvoke(
                                    new Action(() => Property.InvalidateProperty(PropertyUpdateData.GetDataSource(Model))),
                                    System.Windows.Threading.DispatcherPriority.Send, null);
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// The handler itself holds the span only weakly; once the span has been collected, a
            /// late event does nothing.
            /// </summary>
            private static EventListenerHandler<PropertyChangedEventArgs> DisposeHandler(SummarySpan span)
            {
                WeakReference weak = new WeakReference(span);
                return (sender, k, args) =>
                           {
                               SummarySpan inner = weak.Target as SummarySpan;
                               if (inner != null)
                               {
                                   inner.Dispose();
                               }
                           };
            }

            /// <summary>
            /// Subscribes every tracked object and collection under a key for this span, so the
            /// first change event from any of them disposes it; the span itself is returned as the
            /// inline to show.
            /// </summary>
            internal Inline Start()
            {
                foreach (INotifyPropertyChanged thing in Things)
                {
                    WeakEventHelpers.AddPropertyChangedListener(thing, new EventKey(true, this), "", DisposeHandler(this));
                }

                foreach (var collection in Collections)
                {
                    WeakEventHelpers.AddCollectionChangedListener(collection, new EventKey(true, this), DisposeCollectionHandler(this));
                }

                return this;
            }

            private EventListenerHandler<NotifyCollectionChangedEventArgs> DisposeCollectionHandler(SummarySpan summarySpan)
            {
                WeakReference weak = new WeakReference(summarySpan);
                return (sender, k, args) =>
                {
                    SummarySpan inner = weak.Target as SummarySpan;
                    if (inner != null)
                    {
                        inner.Dispose();
                    }
                };
            }
        }

        /// <summary>
        /// The property metadata is looked up on the model's runtime type, so propertyName must
        /// exist on that type.
        /// </summary>
        public TextSummary(INotifyPropertyChanged model, string propertyName)
        {
            Model = model;
            Property = PropertyUpdateData.GetPropertyUpdateData(model.GetType(), propertyName);
        }

        public INotifyPropertyChanged Model { get; set; }
        public PropertyUpdatePropertyData Property { get; set; }
        private List<Inline> lines = new List<Inline>();
        private List<INotifyCollectionChanged> collections = new List<INotifyCollectionChanged>();
        private List<INotifyPropertyChanged> thingsToListenTo = new List<INotifyPropertyChanged>();

        public Inline AddSeparatedLine(params Inline[] inlines)
        {
            return AddSeparatedLine("; ", inlines);
        }

        public Inline AddSeparatedLine(string separator, params Inline[] inlines)
        {
            var line = FormattingHelpers.JoinEntries(() => separator.ToRun(), inlines);
            AddLine(line);
            return line;
        }

        /// <summary>
        /// Stores the header-wrapped line but returns only the joined entries, without the header.
        /// </summary>
        public Inline AddSeparatedLine(string header, string separator, params Inline[] inlines)
        {
            var line = FormattingHelpers.JoinEntries(() => separator.ToRun(), inlines);
            AddLine(FormattingHelpers.Header(header, line));
            return line;
        }

        public void AddLine(Inline inline)
        {
            lines.Add(inline);
        }

        /// <summary>
        /// Also follows IObjectReference chains, listening to each referenced object in turn.
        /// </summary>
        public void ListenTo(INotifyPropertyChanged item)
        {
            thingsToListenTo.Add(item);
            IObjectReference reference = item as IObjectReference;
            if (reference != null)
            {
                INotifyPropertyChanged reffed = reference.ReferencedObject as INotifyPropertyChanged;
                if (reffed != null)
                {
                    ListenTo(reffed);
                }
            }
        }

        /// <summary>
        /// collection must also be enumerable. Elements present now are tracked one by one;
        /// elements added later are not, but adding them raises the collection change that disposes
        /// the span anyway.
        /// </summary>
        public void ListenToCollection(INotifyCollectionChanged collection)
        {
            collections.Add(collection);
            var enumerable = collection as System.Collections.IEnumerable;
            foreach (var notification in enumerable.OfType<INotifyPropertyChanged>())
            {
                ListenTo(notification);
            }
        }

        public Inline GetSummary()
        {
            // JoinLines may give null, for example with no lines added; the span is then empty but
            // still listens.
            var combined = lines.ToArray().JoinLines();

            SummarySpan span = new SummarySpan(Model, Property, thingsToListenTo, collections);
            if (combined != null)
            {
                span.Inlines.Add(combined);
            }
            // The span now owns this list; with it nulled, a later ListenTo or a second GetSummary
            // fails.
            thingsToListenTo = null;
            return span.Start();
        }
    }
}
