namespace AlviVik.XAMLUtilities
{
    /// <summary>
    /// Custom numeric format strings, usable with ToString(format) and inside "{0:...}".
    /// </summary>
    public static class NumberFormat
    {
        /// <summary>
        /// A signed bonus: 5 gives "+5", -2 gives "-2" and 0 gives "+0".
        /// </summary>
        public const string BonusFormat = "+0;-0;+0";

        /// <summary>
        /// A whole number with group separators: 1250 gives "1,250".
        /// </summary>
        public const string CommasFormat = "#,##0";
    }
}
