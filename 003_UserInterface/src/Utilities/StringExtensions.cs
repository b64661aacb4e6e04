using System;

namespace UserInterface.Utilities
{
    public static class StringExtensions
    {
        /// <summary>
        /// Returns defaultValue for null, empty or unparsable input, for example "12a" gives 0.
        /// </summary>
        public static int ToInt(this string source, int defaultValue = 0)
        {
            if (String.IsNullOrEmpty(source))
                return defaultValue;

            int result;
            if (!Int32.TryParse(source, out result))
                return defaultValue;
            else
                return result;
        } //eof

        /// <summary>
        /// Only true for text that fits a 32-bit int; "3.5" and values past Int32 range give false.
        /// </summary>
        public static bool IsNumeric(this string source)
        {
            int i; //From TryParse we get a value out, even if we really don't care that the value is parsed
            return Int32.TryParse(source, out i);
        }
    }
}
