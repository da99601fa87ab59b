using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// Reads a value as a truth value: null and unset are false, a string is true when not empty, a
    /// number when not zero, a collection when it has items; anything else is true.
    /// </summary>
    public class BooleanConverter : IValueConverter
    {
        public static bool ToBoolean(object value)
        {
            if (value == null || value == DependencyProperty.UnsetValue) return false;
            if (value is bool b) return b;
            if (value is string s) return s.Length > 0;
            if (value is ICollection c) return c.Count > 0;
            if (value is IConvertible && !(value is char) && !(value is DateTime))
                return System.Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
            return true;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ToBoolean(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
