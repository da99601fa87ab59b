/*
 * Helper functions for XPath expressions: a null-tolerant lowercase using the current culture, and
 * a two-way choice.
 */
using System;


namespace AlviVik.XAMLUtilities
{
    public class StandardXPathFunctions
    {
        public string ToLower(string str)
        {
            if (str == null) return null;
            return str.ToLower();
        }

        public object If(bool b, object t, object f)
        {
            return b ? t : f;
        }
    }
}
