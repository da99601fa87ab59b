/*
 * Extension methods that turn strings into numbers for XAML work. The integer and double parsers
 * fall back to a default instead of throwing, and the invariant-culture overloads are shortcuts to
 * them. Font sizes are parsed through WPF's converter, and an inclusive integer range can drive
 * foreach loops.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace AlviVik.XAMLUtilities
{
    public static class NumberHelpers
    {
        /// <summary>
        /// One shared converter instance serves every ParseFontSize call.
        /// </summary>
        private static FontSizeConverter fontSizeConverter = new FontSizeConverter();

        public static int TryParseInt(this string s)
        {
            int temp;
            // On failure TryParse sets temp to 0, so "abc" or null returns 0.
            int.TryParse(s, out temp);
            return temp;
        }

        public static double ParseFontSize(this string s)
        {
            // Unlike the Try methods, this throws on text the converter rejects. Unit suffixes are
            // honoured, so "12pt" yields 16 device-independent pixels.
            return (double)fontSizeConverter.ConvertFrom(null, CultureInfo.InvariantCulture, s);
        }

        public static double TryParseDouble(this string s, IFormatProvider ifp, double defaultValue)
        {
            double value;
            // Currency symbols and parentheses are not accepted; with the invariant culture "
            // -1,234.5e2 " parses to -123450.
            if (!double.TryParse(s, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
                                       NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint |
                                       NumberStyles.AllowThousands | NumberStyles.AllowExponent,
                                       ifp, out value))
                value = defaultValue;

            return value;
        }

        public static double TryParseDoubleInvariant(this string s)
        {
            return s.TryParseDouble(CultureInfo.InvariantCulture, 0.0);
        }

        public static double TryParseDoubleInvariant(this string s, double defaultValue)
        {
            return s.TryParseDouble(CultureInfo.InvariantCulture, defaultValue);
        }

        public static int TryParseInt32(this string s, IFormatProvider ifp, int defaultValue)
        {
            int value;
            // NumberStyles.Integer allows surrounding whitespace and a sign but no thousands
            // separator or decimal point, so "1,000" returns defaultValue.
            if (!int.TryParse(s, NumberStyles.Integer, ifp, out value))
                value = defaultValue;

            return value;
        }

        public static int TryParseInt32Invariant(this string s)
        {
            return s.TryParseInt32(CultureInfo.InvariantCulture, 0);
        }

        public static int TryParseInt32Invariant(this string s, int defaultValue)
        {
            return s.TryParseInt32(CultureInfo.InvariantCulture, defaultValue);
        }


        // Like python, provides an IEnumerable from the current int to another int.
        // Allows syntax like:
        // foreach (int i in 2.To(7)) { }

        public static IEnumerable<int> To(this int first, int last)
        {
            // Both ends are included, so 2.To(7) yields the six values 2 to 7; when first exceeds
            // last nothing is yielded.
            for (int i = first; i <= last; i++)
                yield return i;
        }


    }
}
