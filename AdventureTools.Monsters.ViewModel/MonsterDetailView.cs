using AlviVik.XAMLUtilities;

namespace AdventureTools.Monsters.ViewModel
{
    /// <summary>
    /// Represents a container for one monster section.
    /// </summary>
    public abstract class MonsterDetailView : EditableViewModel<Monster, MonsterView>, System.IComparable
    {
        /// <summary>
        /// Holds the binding made in AttachToOwner so DetachFromOwner can dispose it; it is set
        /// only while an owner is attached.
        /// </summary>
        private System.IDisposable modelBinding;

        /// <summary>
        /// Initializes this object around the given model
        /// </summary>
        public MonsterDetailView(Monster model) : base(model) { }

        /// <summary>
        /// Initializes this object
        /// </summary>
        public MonsterDetailView() : this(null) { }

        /// <summary>
        /// Compares to another object; all sections compare as equal.
        /// </summary>
        public int CompareTo(object obj)
        {
            // Every section compares as equal, so sorting gives no preferred order among sections.
            return 0;
        }

        protected override void AttachToOwner()
        {
 	         base.AttachToOwner();
             // Keeps this section's model in step with the owner's model for as long as the owner
             // is attached.
             this.modelBinding = this.BoundTo(ModelProperty, Owner, ViewModelBase<Monster, object>.ModelProperty);
        }

        protected override void DetachFromOwner(MonsterView oldOwner)
        {
            base.DetachFromOwner(oldOwner);
            // Ends the binding made in AttachToOwner, so this section stops following the old
            // owner's model.
            this.modelBinding.Dispose();
        }

        protected static void Model_TemplateApplicationChanged(object sender, EventKey key, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The key's first value is taken to be the section to refresh.
            var view = key.GetValue<MonsterDetailView>(0);
            view.OnPropertyChanged("SummaryComponents");
        }
    }
}
