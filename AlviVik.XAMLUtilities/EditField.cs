/*
 * Property editors for view models to bind to: each field reads and writes one named public
 * property of a source object by reflection. Entered values are converted to the property's type
 * by ConvertValue, and Value is raised again when the source reports that property changed.
 * Subclasses hook in at two points: CoerceValue adjusts a value before conversion, and
 * OnValueChanged adds notifications. NumberEditField<TValue> clamps in CoerceValue and converts
 * reads to TValue?, and ChoiceEditField maps typed text to a choice and raises Text along with
 * Value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// Edits one property of a source object: Value reads and writes Source.PropertyName, converting
    /// to the property's type, and is raised again when the source raises that property.
    /// </summary>
    public class EditField : BaseOwnedObject, IViewModel
    {
        public EditField(object source, string propertyName)
        {
            Source = source;
            PropertyName = propertyName;
            // With a null source Property stays null; while Property is null, reads return null
            // and writes only raise Value.
            Property = source?.GetType().FindPublicProperty(propertyName);
        }

        public object Source { get; private set; }

        public string PropertyName { get; private set; }

        private bool _IsEnabled = true;
        /// <summary>
        /// One static descriptor per property; the getter and setter pass the backing field by ref
        /// so the descriptor reads and stores it.
        /// </summary>
        public static PropertyUpdatePropertyData IsEnabledProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(EditField), "IsEnabled");
        public bool IsEnabled
        {
            get { return IsEnabledProperty.GetPropertyValue(this, ref _IsEnabled); }
            set { IsEnabledProperty.UpdatePropertyValue(this, ref _IsEnabled, value); }
        }

        private string _ViewID;
        public static PropertyUpdatePropertyData ViewIDProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(EditField), "ViewID");
        public string ViewID
        {
            get { return ViewIDProperty.GetPropertyValue(this, ref _ViewID); }
            set { ViewIDProperty.UpdatePropertyValue(this, ref _ViewID, value); }
        }

        /// <summary>
        /// Fields offer nothing to drag and ignore dropped files.
        /// </summary>
        public object DragModel => null;

        public void AcceptFileDrop(string[] fileNames) { }

        protected PropertyInfo Property { get; private set; }

        /// <summary>
        /// Set on the first read of Value and never cleared; Source can't change after
        /// construction, so each field subscribes at most once.
        /// </summary>
        private bool listening;

        /// <summary>
        /// The source is listened to (weakly) from the first read on, that is once something shows
        /// the value.
        /// </summary>
        public virtual object Value
        {
            get
            {
                if (!listening && Source is INotifyPropertyChanged source)
                {
                    listening = true;
                    source.AddPropertyChangedListener(new EventKey(true, this, source), PropertyName, SourcePropertyChanged);
                }
                return Property?.GetValue(Source, null);
            }
            set
            {
                // A read-only or missing property leaves the source unchanged, but OnValueChanged
                // still runs, so bindings read the unchanged value back.
                var property = Property;
                if (property != null && property.CanWrite)
                    property.SetValue(Source, ConvertValue(CoerceValue(value), property.PropertyType), null);
                OnValueChanged();
            }
        }

        /// <summary>
        /// The handler is static, and the field comes from the key rather than from a captured
        /// delegate target. Any change of the named property raises Value, and through overrides
        /// also Text.
        /// </summary>
        private static void SourcePropertyChanged(object sender, EventKey key, PropertyChangedEventArgs e)
        {
            key.GetValue<EditField>(0).OnValueChanged();
        }

        protected virtual void OnValueChanged()
        {
            OnPropertyChanged("Value");
        }

        /// <summary>
        /// Lets a field adjust an entered value (e.g. keep a number within limits) before it is
        /// converted to the property type.
        /// </summary>
        protected virtual object CoerceValue(object value)
        {
            return value;
        }

        /// <summary>
        /// Steps in order: null or blank, exact type, enum, IConvertible, TypeConverter, and
        /// otherwise the value unchanged. Examples: (null, int) gives 0; ("  ", int?) gives null;
        /// ("3", int?) gives 3 through Convert.ChangeType in the current culture. A value that no
        /// step handles is returned as it is, and PropertyInfo.SetValue may then reject it.
        /// </summary>
        public static object ConvertValue(object value, Type type)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            // Blank text counts as null only for nullable targets; for a plain int a blank string
            // goes on to Convert.ChangeType, which throws FormatException.
            if (value == null || (underlying != null && value is string s && s.Trim().Length == 0))
                return type.IsValueType && underlying == null ? Activator.CreateInstance(type) : null;
            type = underlying ?? type;
            if (type.IsInstanceOfType(value)) return value;
            // Strings parse by member name with case ignored; numbers go through Enum.ToObject.
            if (type.IsEnum)
                return value is string text ? Enum.Parse(type, text, true) : Enum.ToObject(type, value);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                return Convert.ChangeType(value, type, CultureInfo.CurrentCulture);
            var converter = TypeDescriptor.GetConverter(type);
            if (converter.CanConvertFrom(value.GetType()))
                return converter.ConvertFrom(null, CultureInfo.CurrentCulture, value);
            return value;
        }
    }

    /// <summary>
    /// Text field whose wrapping mode is a bindable setting, NoWrap unless set.
    /// </summary>
    public class TextEditField : EditField
    {
        public TextEditField(object source, string propertyName) : base(source, propertyName) { }

        private TextWrapping _TextWrapping = TextWrapping.NoWrap;
        public static PropertyUpdatePropertyData TextWrappingProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(TextEditField), "TextWrapping");
        public TextWrapping TextWrapping
        {
            get { return TextWrappingProperty.GetPropertyValue(this, ref _TextWrapping); }
            set { TextWrappingProperty.UpdatePropertyValue(this, ref _TextWrapping, value); }
        }
    }

    /// <summary>
    /// Non-generic base of the number fields, so one template can show every NumberEditField&lt;T&gt;.
    /// </summary>
    public abstract class NumberEditField : EditField
    {
        protected NumberEditField(object source, string propertyName) : base(source, propertyName) { }

        private double _TickFrequency = 1;
        public static PropertyUpdatePropertyData TickFrequencyProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(NumberEditField), "TickFrequency");
        public double TickFrequency
        {
            get { return TickFrequencyProperty.GetPropertyValue(this, ref _TickFrequency); }
            set { TickFrequencyProperty.UpdatePropertyValue(this, ref _TickFrequency, value); }
        }
    }

    /// <summary>
    /// Number field of type TValue, bound to a property that may be of another numeric type
    /// (e.g. an int field over a double? property). Entered values are kept within
    /// MinimumValue..MaximumValue.
    /// </summary>
    public class NumberEditField<TValue> : NumberEditField where TValue : struct
    {
        public NumberEditField(object source, string propertyName) : base(source, propertyName) { }

        /// <summary>
        /// A null limit leaves that side unbounded; limits are compared with
        /// Comparer&lt;TValue&gt;.Default.
        /// </summary>
        private TValue? _MinimumValue;
        public static PropertyUpdatePropertyData MinimumValueProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(NumberEditField<TValue>), "MinimumValue");
        public TValue? MinimumValue
        {
            get { return MinimumValueProperty.GetPropertyValue(this, ref _MinimumValue); }
            set { MinimumValueProperty.UpdatePropertyValue(this, ref _MinimumValue, value); }
        }

        private TValue? _MaximumValue;
        public static PropertyUpdatePropertyData MaximumValueProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(NumberEditField<TValue>), "MaximumValue");
        public TValue? MaximumValue
        {
            get { return MaximumValueProperty.GetPropertyValue(this, ref _MaximumValue); }
            set { MaximumValueProperty.UpdatePropertyValue(this, ref _MaximumValue, value); }
        }

        public override object Value
        {
            // Reads convert the property's value to TValue?. A double property holding 2.7 shows
            // as 3 in an int field because Convert rounds, and null reads as null.
            get { return ConvertValue(base.Value, typeof(TValue?)); }
            set { base.Value = value; }
        }

        protected override object CoerceValue(object value)
        {
            // With MinimumValue 0 and MaximumValue 10, "15" converts to 15, is above 10 and
            // becomes 10, while "-4" becomes 0. Blank gives null, which the base setter turns into
            // null or the property type's default.
            var number = (TValue?)ConvertValue(value, typeof(TValue?));
            if (number == null) return null;
            var comparer = Comparer<TValue>.Default;
            if (MinimumValue != null && comparer.Compare(number.Value, MinimumValue.Value) < 0) number = MinimumValue;
            if (MaximumValue != null && comparer.Compare(number.Value, MaximumValue.Value) > 0) number = MaximumValue;
            // Returned as TValue; the base setter then converts it to the property type, e.g. int
            // 10 to double 10.0 for a double? property.
            return number.Value;
        }
    }

    /// <summary>
    /// Picks the value from Choices. With IsEditable, Text takes typed text: a choice shown with the
    /// same text is picked, otherwise StringToObject (if set) makes the value from the text.
    /// </summary>
    public class ChoiceEditField : EditField
    {
        public ChoiceEditField(object source, string propertyName) : base(source, propertyName) { }

        private IEnumerable _Choices;
        public static PropertyUpdatePropertyData ChoicesProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ChoiceEditField), "Choices");
        public IEnumerable Choices
        {
            get { return ChoicesProperty.GetPropertyValue(this, ref _Choices); }
            set { ChoicesProperty.UpdatePropertyValue(this, ref _Choices, value); }
        }

        private string _DisplayMemberPath;
        public static PropertyUpdatePropertyData DisplayMemberPathProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ChoiceEditField), "DisplayMemberPath");
        public string DisplayMemberPath
        {
            get { return DisplayMemberPathProperty.GetPropertyValue(this, ref _DisplayMemberPath); }
            set { DisplayMemberPathProperty.UpdatePropertyValue(this, ref _DisplayMemberPath, value); }
        }

        private bool _IsEditable;
        public static PropertyUpdatePropertyData IsEditableProperty = PropertyUpdateData.GetPropertyUpdateData(typeof(ChoiceEditField), "IsEditable");
        public bool IsEditable
        {
            get { return IsEditableProperty.GetPropertyValue(this, ref _IsEditable); }
            set { IsEditableProperty.UpdatePropertyValue(this, ref _IsEditable, value); }
        }

        /// <summary>
        /// Turns typed text that matches no choice into a value; without it the text itself is
        /// assigned and converted to the property type.
        /// </summary>
        public Func<string, object> StringToObject { get; set; }

        /// <summary>
        /// When set, it alone decides how a choice is shown and matched, and DisplayMemberPath is
        /// ignored.
        /// </summary>
        public Func<object, string> ObjectToString { get; set; }

        public string Text
        {
            get { return ToText(Value); }
            set
            {
                // Compares each choice's display text with the typed text in the current culture,
                // ignoring case, and the first match wins: "red" picks a choice shown as "Red".
                // Empty text skips StringToObject and is assigned as it is.
                var match = Choices?.Cast<object>().FirstOrDefault(c => string.Equals(ToText(c), value, StringComparison.CurrentCultureIgnoreCase));
                Value = match ?? (StringToObject != null && !string.IsNullOrEmpty(value) ? StringToObject(value) : value);
            }
        }

        private string ToText(object choice)
        {
            if (choice == null) return null;
            if (ObjectToString != null) return ObjectToString(choice);
            // DisplayMemberPath is one property name looked up by reflection, not a dotted path; a
            // name the choice's type lacks falls back to the choice's own ToString.
            var property = DisplayMemberPath == null ? null : choice.GetType().GetProperty(DisplayMemberPath);
            return (property != null ? property.GetValue(choice, null) : choice)?.ToString();
        }

        protected override void OnValueChanged()
        {
            // Text is derived from Value, so it is raised after every Value notification,
            // including changes the source reports.
            base.OnValueChanged();
            OnPropertyChanged("Text");
        }
    }
}
