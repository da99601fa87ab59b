namespace AdventureTools.Core.ViewModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Controls;
    using AlviVik.XAMLUtilities;

    /// <summary>
    /// One condition of a Filter on the property FilterPropertyName of the object a view wraps (or
    /// of the object PropertyObjectGetter gives). A part that is cleared lets everything through;
    /// a set part rejects objects that are not of ObjectType.
    /// </summary>
    public abstract class FilterPart : NotifyPropertyChangedBase, IDataItem, INamedObject
    {
        string _ID;
        string _Name;
        IEnumerable<INamedObject> views;

        public static PropertyUpdatePropertyData IDProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(FilterPart), "ID");

        public string ID
        {
            get { return IDProperty.GetPropertyValue(this, ref _ID); }
            set { IDProperty.UpdatePropertyValue(this, ref _ID, value); }
        }

        public static PropertyUpdatePropertyData NameProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(FilterPart), "Name");

        public string Name
        {
            get { return NameProperty.GetPropertyValue(this, ref _Name); }
            set { NameProperty.UpdatePropertyValue(this, ref _Name, value); }
        }

        public string FilterPropertyName { get; set; }

        public Type ObjectType { get; set; }

        public Func<IWrapperViewModel, object> PropertyObjectGetter { get; set; }

        /// <summary>
        /// The input fields of this part for the filter pane: one labelled field.
        /// </summary>
        public IEnumerable<INamedObject> Views
        {
            get { return views ?? (views = new INamedObject[] { new SimpleEditableView(Name, CreateField()) }); }
        }

        protected abstract object CreateField();

        /// <summary>
        /// False while the part is cleared, that is while it filters nothing out.
        /// </summary>
        protected abstract bool IsActive { get; }

        protected abstract bool Match(object value);

        public abstract void Clear();

        /// <summary>
        /// True when the change is to an input of this part, so the filter result may change.
        /// </summary>
        public abstract bool FilterPropertyChangedEventArgs(PropertyChangedEventArgs e);

        public bool FilterObject(IWrapperViewModel view)
        {
            if (!IsActive) return true;
            object target = PropertyObjectGetter != null ? PropertyObjectGetter(view) : view?.Model;
            if (target == null || (ObjectType != null && !ObjectType.IsInstanceOfType(target))) return false;
            return Match(GetValue(target, FilterPropertyName));
        }

        public static object GetValue(object target, string propertyName)
        {
            return target.GetType().FindPublicProperty(propertyName)?.GetValue(target, null);
        }
    }

    /// <summary>
    /// Matches a text property containing Text (any case); an empty Text matches everything.
    /// Choices are suggestions for the input.
    /// </summary>
    public class PartialMatchStringFilterPart : FilterPart
    {
        string _Text;

        public static PropertyUpdatePropertyData TextProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(PartialMatchStringFilterPart), "Text");

        public string Text
        {
            get { return TextProperty.GetPropertyValue(this, ref _Text); }
            set { TextProperty.UpdatePropertyValue(this, ref _Text, value); }
        }

        public IEnumerable<string> Choices { get; set; }

        protected override bool IsActive => !string.IsNullOrEmpty(Text);

        protected override bool Match(object value)
        {
            return value != null && value.ToString().IndexOf(Text, StringComparison.CurrentCultureIgnoreCase) != -1;
        }

        public override void Clear()
        {
            Text = null;
        }

        public override bool FilterPropertyChangedEventArgs(PropertyChangedEventArgs e)
        {
            return e.PropertyName == "Text";
        }

        protected override object CreateField()
        {
            if (Choices == null) return new TextEditField(this, "Text");
            return new ChoiceEditField(this, "Text") { Choices = Choices, IsEditable = true };
        }
    }

    /// <summary>
    /// Matches an object reference, or a list of them, whose referenced object's name contains
    /// Text (any case); an empty Text matches everything. Choices are the names of the objects
    /// that can be referenced.
    /// </summary>
    public class ReferencedObjectNameFilterPart<TObjectType, TListType> : PartialMatchStringFilterPart
        where TObjectType : class, TListType
        where TListType : class, INamedObject, IDataItem
    {
        public ReferencedObjectNameFilterPart()
        {
            Choices = new ReferenceNames();
        }

        protected override bool Match(object value)
        {
            if (value is IObjectReference reference)
                return (reference.ReferencedObject as INamedObject)?.Name?.IndexOf(Text, StringComparison.CurrentCultureIgnoreCase) >= 0;
            if (value is IEnumerable list && !(value is string))
                return list.Cast<object>().Any(Match);
            return false;
        }

        /// <summary>
        /// Read when shown, so the list is loaded only then.
        /// </summary>
        class ReferenceNames : IEnumerable<string>
        {
            public IEnumerator<string> GetEnumerator()
            {
                var objects = ObjectReference<TObjectType, TListType>.GetObjectList() ?? Enumerable.Empty<TListType>();
                return objects.OfType<TObjectType>().Select(o => o.Name).Where(n => !string.IsNullOrEmpty(n))
                    .Distinct().OrderBy(n => n, StringComparer.CurrentCulture).GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }

    /// <summary>
    /// Matches a number property within Minimum..Maximum (both inclusive), which start at and are
    /// cleared to the bounds MinimumRangeValue..MaximumRangeValue; at the bounds it matches
    /// everything.
    /// </summary>
    public class RangeFilterPart : FilterPart
    {
        int? _Minimum;
        int? _Maximum;

        public int MinimumRangeValue { get; set; }

        public int MaximumRangeValue { get; set; }

        public static PropertyUpdatePropertyData MinimumProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(RangeFilterPart), "Minimum");

        public int Minimum
        {
            get { return MinimumProperty.GetPropertyValue(this, ref _Minimum) ?? MinimumRangeValue; }
            set { MinimumProperty.UpdatePropertyValue(this, ref _Minimum, value); }
        }

        public static PropertyUpdatePropertyData MaximumProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(RangeFilterPart), "Maximum");

        public int Maximum
        {
            get { return MaximumProperty.GetPropertyValue(this, ref _Maximum) ?? MaximumRangeValue; }
            set { MaximumProperty.UpdatePropertyValue(this, ref _Maximum, value); }
        }

        protected override bool IsActive => Minimum > MinimumRangeValue || Maximum < MaximumRangeValue;

        protected override bool Match(object value)
        {
            if (!(value is IConvertible)) return false;
            double number = Convert.ToDouble(value);
            return number >= Minimum && number <= Maximum;
        }

        public override void Clear()
        {
            Minimum = MinimumRangeValue;
            Maximum = MaximumRangeValue;
        }

        public override bool FilterPropertyChangedEventArgs(PropertyChangedEventArgs e)
        {
            return e.PropertyName == "Minimum" || e.PropertyName == "Maximum";
        }

        protected override object CreateField()
        {
            return new GroupEditView(this)
            {
                ItemFields = new object[]
                {
                    new NumberEditField<int>(this, "Minimum") { MinimumValue = MinimumRangeValue, MaximumValue = MaximumRangeValue },
                    new NumberEditField<int>(this, "Maximum") { MinimumValue = MinimumRangeValue, MaximumValue = MaximumRangeValue },
                },
                ItemsPanel = new ItemsPanelTemplate(TemplateHelpers.Stack(Orientation.Horizontal)),
            };
        }
    }

    /// <summary>
    /// Matches a property equal to the value of the selected choice. The first choice means "no
    /// filter": it is selected after Clear and then matches everything.
    /// </summary>
    public class ChoiceFilterPart<TChoiceType, TPropertyType> : FilterPart
    {
        List<Pair<string, TChoiceType>> _Choices = new List<Pair<string, TChoiceType>>();
        int _SelectedIndex;

        public List<Pair<string, TChoiceType>> Choices
        {
            get { return _Choices; }
            set { _Choices = value ?? new List<Pair<string, TChoiceType>>(); }
        }

        public static PropertyUpdatePropertyData SelectedIndexProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ChoiceFilterPart<TChoiceType, TPropertyType>), "SelectedIndex");

        public int SelectedIndex
        {
            get { return SelectedIndexProperty.GetPropertyValue(this, ref _SelectedIndex); }
            set
            {
                if (SelectedIndexProperty.UpdatePropertyValue(this, ref _SelectedIndex, value))
                    OnPropertyChanged("SelectedChoice");
            }
        }

        public Pair<string, TChoiceType> SelectedChoice
        {
            get { return SelectedIndex >= 0 && SelectedIndex < Choices.Count ? Choices[SelectedIndex] : null; }
            set { SelectedIndex = Choices.IndexOf(value); }
        }

        protected override bool IsActive => SelectedIndex > 0 && SelectedIndex < Choices.Count;

        protected override bool Match(object value)
        {
            return value is TPropertyType && Equals(value, SelectedChoice.Second);
        }

        public override void Clear()
        {
            SelectedIndex = 0;
        }

        public override bool FilterPropertyChangedEventArgs(PropertyChangedEventArgs e)
        {
            return e.PropertyName == "SelectedIndex";
        }

        protected override object CreateField()
        {
            return new ChoiceEditField(this, "SelectedChoice") { Choices = Choices, DisplayMemberPath = "First" };
        }
    }
}
