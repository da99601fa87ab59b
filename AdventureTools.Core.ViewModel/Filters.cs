/*
 * Builds object filters from a list of parts: a view passes only when every part accepts it, and a
 * property change a part marks as relevant is raised as a "Filter" change. Each derived
 * constructor appends its own parts, so a BaseUserObjectFilter holds them in the order Name,
 * Source, Level, Role, Keywords, Custom. Top and bottom part-name arrays pick parts by ID and
 * expose their views as field lists. Static helpers supply string, reference-name and range tests.
 */
namespace AdventureTools.Core.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using AlviVik.XAMLUtilities;
    using System.Windows.Controls;
    using System.Windows;

    public abstract class Filter<TObjectType, TViewType> : BaseOwnedObject, IFilter, INamedObject, ISettingsObject 
        where TViewType : IWrapperViewModel
    {
        IndexedObservableList<FilterPart> _Parts;
        string[] _TopPartNames;
        string[] _BottomPartNames;
        string _Name;
        bool _IsExpanded;

        public Filter()
        {
            // Derived constructors run after this one, so every part they add arrives after the
            // CollectionChanged handler below is in place; NewItems is null for a reset, hence the
            // empty array.
            AdditionalFieldTitle = "More Options...";
            Name = "Filter";
            // Each part added from here on gets its object type and is listened to.
            Parts.CollectionChanged += (s, e) => { foreach (FilterPart part in e.NewItems ?? new FilterPart[0]) AttachToParts(part); };
        }

        protected override void AttachToOwner()
        {
            base.AttachToOwner();
            // Every part is cleared each time the filter is attached to an owner.
            Clear();
        }

        /// <summary>
        /// Returns a new list on each call, so a caller can change it without affecting other
        /// filters.
        /// </summary>
        protected static List<Pair<string, bool>> EmptyYesNo()
        {
            return new List<Pair<string, bool>>
            {
                "".CreatePair(false),
                "Yes".CreatePair(true),
                "No".CreatePair(false)
            };
        }

        public static PropertyUpdatePropertyData PartsProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Filter<TObjectType, TViewType>), "Parts");

        [OwnedList]
        [LazyAttribute]
        public IndexedObservableList<FilterPart> Parts
        {
            get
            {
                return PartsProperty.GetPropertyValue(this, ref _Parts);
            }
            set
            {
                PartsProperty.UpdatePropertyValue(this, ref _Parts, value);
            }
        }

        protected void AttachToParts(FilterPart part)
        {
            // A part that already names an object type keeps it; only unset parts fall back to
            // TObjectType.
            if (part.ObjectType == null) part.ObjectType = typeof(TObjectType);
            part.PropertyChanged += part_PropertyChanged;
        }

        private void part_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var part = sender as FilterPart;

            // Only changes the part reports as relevant are passed on, as a single "Filter" change
            // on this object.
            if (part.FilterPropertyChangedEventArgs(e))
            {
                OnPropertyChanged("Filter");
            }
        }

        public static PropertyUpdatePropertyData TopPartNamesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Filter<TObjectType, TViewType>), "TopPartNames");

        public string[] TopPartNames
        {
            get
            {
                return TopPartNamesProperty.GetPropertyValue(this, ref _TopPartNames);
            }
            set
            {
                TopPartNamesProperty.UpdatePropertyValue(this, ref _TopPartNames, value);
            }
        }

        public static PropertyUpdatePropertyData BottomPartNamesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Filter<TObjectType, TViewType>), "BottomPartNames");

        public string[] BottomPartNames
        {
            get
            {
                return BottomPartNamesProperty.GetPropertyValue(this, ref _BottomPartNames);
            }
            set
            {
                BottomPartNamesProperty.UpdatePropertyValue(this, ref _BottomPartNames, value);
            }
        }

        public Predicate<object> GetFilter()
        {
            // Each object given to the predicate is cast to TViewType, so an object of another
            // type makes the cast throw.
            return (o) => FilterObject((TViewType) o);
        }

        public void Clear()
        {
            foreach (var item in Parts)
            {
                item.Clear();
            }
        }

        protected virtual bool FilterObject(TViewType view)
        {
            // Parts are tried in list order and the first refusal ends the loop; with no parts
            // every view passes.
            foreach (var item in Parts)
            {
                if (!item.FilterObject(view)) return false;
            }
            return true;
        }

        public static PropertyUpdatePropertyData NameProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Filter<TObjectType, TViewType>), "Name");

        public string Name
        {
            get
            {
                return NameProperty.GetPropertyValue(this, ref _Name);
            }
            set
            {
                NameProperty.UpdatePropertyValue(this, ref _Name, value);
            }
        }

        public string SettingName
        {
            get;
            set;
        }

        public IEnumerable<INamedObject> BottomFilterFields => GetViews(BottomPartNames);

        public IEnumerable<INamedObject> TopFilterFields => GetViews(TopPartNames);

        IEnumerable<INamedObject> GetViews(string[] partNames)
        {
            // Each name is looked up as a part ID, not a display name, and the views of all found
            // parts are joined in the order of the names; a null array gives null, not an empty
            // sequence.
            if (partNames != null)
            {
                return from n in partNames
                       select Parts.FindByID(n) into p
                       from v in p.Views
                       select v;
            }
            return null;
        }

        public static PropertyUpdatePropertyData IsExpandedProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Filter<TObjectType, TViewType>), "IsExpanded");

        [SettingProperty]
        public bool IsExpanded
        {
            get
            {
                return IsExpandedProperty.GetPropertyValue(this, ref _IsExpanded);
            }
            set
            {
                IsExpandedProperty.UpdatePropertyValue(this, ref _IsExpanded, value);
            }
        }

        public static PropertyUpdatePropertyData BottomFieldVisibilityProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(Filter<TObjectType, TViewType>), "BottomFieldVisibility");

        public Visibility BottomFieldVisibility
        {
            get
            {
                // A null array makes the lifted comparison false, so both a null and an empty
                // array collapse the bottom fields.
                if (BottomPartNames?.Length > 0) return Visibility.Visible;
                return Visibility.Collapsed;
            }
        }

        public string AdditionalFieldTitle { get; set; }
        /// <summary>
        /// An empty or null filter matches everything; otherwise the source must contain the
        /// filter, ignoring case under the current culture, so "Goblin King" matches "gob" and a
        /// null source never matches.
        /// </summary>
        protected static bool MatchString(string source, string filter)
        {
            if (!string.IsNullOrEmpty(filter))
            {
                if (source != null && source.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
            return false;
        }

        protected static bool MatchObjectReferenceName(IObjectReference reference, string name)
        {
            // A null or empty name accepts all; otherwise both names are lowercased before the
            // substring test, and a reference with no object fails.
            if (name.IsNullOrEmpty()) return true;
            if (reference.ReferencedObject != null && ((reference.ReferencedObject).GetName().ToLower().Contains(name.ToLower())))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both bounds are inclusive: with min 1 and max 99, values 1 and 99 pass and 0 or 100
        /// fail.
        /// </summary>
        protected static bool MatchRange(int min, int max, int value)
        {
            return (value >= min && value <= max);
        }
    }

    public abstract class NamedObjectFilter<TObjectType, TViewType> : 
        Filter<TObjectType, TViewType>
        where TObjectType : INamedObject 
        where TViewType : AlviVik.XAMLUtilities.IWrapperViewModel
    {
        public NamedObjectFilter()
        {
            // The ID "Name" is what TopPartNames or BottomPartNames must list to show this part's
            // views.
            Parts.Add(new PartialMatchStringFilterPart()
            {
                ID = "Name",
                Name = "Name",
                FilterPropertyName = "Name",
            });
        }
    }

    public abstract class CoreGameObjectFilter<TObjectType, TViewType> :
        NamedObjectFilter<TObjectType, TViewType>
        where TObjectType : ICoreGameObject
        where TViewType : AlviVik.XAMLUtilities.IWrapperViewModel<TObjectType>
    {
        public CoreGameObjectFilter()
        {
            // Appended after the Name part added by the base constructor, so FilterObject tests it
            // second.
            Parts.Add(new ReferencedObjectNameFilterPart<SourceBook, SourceBook>
            {
                FilterPropertyName = "SourceBook",
                ID = "Source",
                Name = "Source"
            }); 
        }
    }

    public abstract class BaseUserObjectFilter<TObjectType, TViewType, TPrimaryRoleType, TKeywordType> : 
        CoreGameObjectFilter<TObjectType, TViewType>
        where TObjectType : IBaseGameObject
        where TViewType : AlviVik.XAMLUtilities.IWrapperViewModel<TObjectType>
        where TPrimaryRoleType : PrimaryRole 
        where TKeywordType : Keyword
    {
        public BaseUserObjectFilter()
        {
            // Four more parts follow Name and Source; IDs and display names can differ, as with
            // "Role" and "Main Role", and GetViews finds parts only by ID.
            Parts.Add(new RangeFilterPart()
            {
                MinimumRangeValue = 1,
                MaximumRangeValue = 99,
                FilterPropertyName = "Level",
                Name = "Level",
                ID = "Level",
            });
            Parts.Add(new ReferencedObjectNameFilterPart<TPrimaryRoleType, PrimaryRole>()
            {
                FilterPropertyName = "Role",
                ID = "Role",
                Name = "Main Role",
            });
            Parts.Add(new ReferencedObjectNameFilterPart<TKeywordType, Keyword>()
            {
                FilterPropertyName = "Keywords",
                ID = "Keywords",
                Name = "Keywords",
            });
            // Each choice pairs a label with the bool value given for the IsOfficial property.
            Parts.Add(new ChoiceFilterPart<bool, bool>()
            {
                FilterPropertyName = "IsOfficial",
                ID = "Custom",
                Name = "Custom",
                Choices =
                {
                    "Official and Custom".CreatePair(false),
                    "Custom Only".CreatePair(false),
                    "Official Only".CreatePair(true),
                }
            });
        }
    }
}
