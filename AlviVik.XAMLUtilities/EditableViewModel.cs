/*
 * Labelled wrapper around a model that keeps a name, an info object and an enabled flag, and
 * builds its editor parts lazily. EditableComponents calls CreateEditableComponents once and
 * caches the result in an ObservableList, and EditableView wraps that list in a fixed list view.
 * The overridden OnPropertyChanged drops both caches whenever either name passes through it.
 * ClearEditableComponents and a Model change work by raising those names, so the next read
 * rebuilds both. The two shorter generic forms fix the owner type, then the model type, to object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// Named wrapper whose editor parts come from CreateEditableComponents; they are built once and
    /// kept until ClearEditableComponents, a new Model, or a raised "EditableComponents" or
    /// "EditableView" change.
    /// </summary>
    public class EditableViewModel<TModelType, TOwnerType> : BaseHaveState<TModelType, TOwnerType>, IEditableViewModel, INamedObject, IComparable
        where TModelType : class
        where TOwnerType : class
    {
        /// <summary>
        /// Static fields are per closed generic type, so each EditableViewModel&lt;M, O&gt; looks
        /// up its own descriptors.
        /// </summary>
        public static PropertyUpdatePropertyData NameProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(EditableViewModel<TModelType, TOwnerType>), "Name");
        public static PropertyUpdatePropertyData InfoObjectProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(EditableViewModel<TModelType, TOwnerType>), "InfoObject");
        public static PropertyUpdatePropertyData IsEnabledProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(EditableViewModel<TModelType, TOwnerType>), "IsEnabled");
        private string _Name;
        private object _InfoObject;
        private bool _IsEnabled = true;
        private ObservableList<object> editableComponents;
        private ListViewModel editableView;

        public EditableViewModel()
        {
        }

        public EditableViewModel(TModelType model)
            : base(model)
        {
        }

        public EditableViewModel(string name, TModelType model)
            : base(model)
        {
            Name = name;
        }

        public string Name
        {
            get { return NameProperty.GetPropertyValue(this, ref _Name); }
            set { NameProperty.UpdatePropertyValue(this, ref _Name, value); }
        }

        /// <summary>
        /// What the info view shows: a string names an info resource, a Type or
        /// EditableViewModel.UseThisPlaceholder shows this view itself.
        /// </summary>
        public object InfoObject
        {
            get { return InfoObjectProperty.GetPropertyValue(this, ref _InfoObject); }
            set { InfoObjectProperty.UpdatePropertyValue(this, ref _InfoObject, value); }
        }

        public bool IsEnabled
        {
            get { return IsEnabledProperty.GetPropertyValue(this, ref _IsEnabled); }
            set { IsEnabledProperty.UpdatePropertyValue(this, ref _IsEnabled, value); }
        }

        public Inline Header => FormattingHelpers.GetHeader(this);

        public IEnumerable<object> EditableComponents
        {
            get
            {
                // Later reads return the same list instance until the cache is dropped.
                if (editableComponents == null)
                    editableComponents = GetEditableComponents(this);
                return editableComponents;
            }
        }

        /// <summary>
        /// The editable components shown as a list without add, remove or reset.
        /// </summary>
        public ListViewModel EditableView
        {
            get
            {
                // Built over EditableComponents, so reading it also builds the components; a new
                // wrapper is made whenever the cache has been dropped.
                if (editableView == null)
                    editableView = new ListViewModel(null, (System.Collections.IEnumerable)EditableComponents)
                    {
                        Owner = this,
                        AllowAddAndRemove = false,
                        ItemContainerStyleSelector = new ByKeyStyleSelector("EditListItemStyle")
                    };
                return editableView;
            }
        }

        /// <summary>
        /// Builds a fresh list of the components; those without an owner are given owner.
        /// </summary>
        public ObservableList<object> GetEditableComponents(object owner)
        {
            // A null from CreateEditableComponents counts as empty, and a lazy sequence is
            // enumerated once here into the new list.
            var list = new ObservableList<object>(CreateEditableComponents() ?? Enumerable.Empty<object>());
            // Only components without an owner are assigned one; components that already have an
            // owner keep it.
            foreach (IOwnedObject component in list.OfType<IOwnedObject>())
            {
                if (component.Owner == null)
                    component.Owner = owner;
            }
            return list;
        }

        protected virtual IEnumerable<object> CreateEditableComponents()
        {
            return Enumerable.Empty<object>();
        }

        public virtual void ClearEditableComponents()
        {
            // Raising these names is what clears the caches, through the override below.
            OnPropertyChanged(nameof(EditableComponents));
            OnPropertyChanged(nameof(EditableView));
        }

        public override void OnPropertyChanged(string propertyName)
        {
            // The caches are cleared before listeners run, so a listener that reads either
            // property again gets freshly built parts.
            if (propertyName == nameof(EditableComponents) || propertyName == nameof(EditableView))
            {
                editableComponents = null;
                editableView = null;
            }
            base.OnPropertyChanged(propertyName);
        }

        protected override void OnModelChanged(object oldValue)
        {
            base.OnModelChanged(oldValue);
            // Clears only when something was built, so no notifications are raised for an unused
            // editor.
            if (editableComponents != null || editableView != null)
                ClearEditableComponents();
        }

        public virtual int CompareModelTo(TModelType other)
        {
            // Compares models by the Name of INamedObject; models without a name compare as null,
            // which StringComparer orders before any string.
            return StringComparer.CurrentCulture.Compare((Model as INamedObject)?.Name, (other as INamedObject)?.Name);
        }

        int IComparable.CompareTo(object obj)
        {
            // An object that isn't a wrapper, or whose model isn't a TModelType, is compared as
            // null.
            return CompareModelTo((obj as IWrapperViewModel)?.Model as TModelType);
        }
    }

    public class EditableViewModel<TModelType> : EditableViewModel<TModelType, object>
        where TModelType : class
    {
        public EditableViewModel()
        {
        }

        public EditableViewModel(TModelType model)
            : base(model)
        {
        }

        public EditableViewModel(string name, TModelType model)
            : base(name, model)
        {
        }
    }

    public class EditableViewModel : EditableViewModel<object>
    {
        /// <summary>
        /// InfoObject value meaning "show this view itself" in the info view.
        /// </summary>
        public static readonly object UseThisPlaceholder = new object();

        public EditableViewModel()
        {
        }

        public EditableViewModel(object model)
            : base(model)
        {
        }

        public EditableViewModel(string name, object model)
            : base(name, model)
        {
        }
    }
}
