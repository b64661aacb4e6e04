using System;
using System.Collections.Generic;
using System.Globalization;

namespace UserInterface.Utilities
{
    /// <summary>
    /// Number, time and date texts shown by the menus.
    /// </summary>
    public static class TextUtilities
    {
        private static readonly string[] Suffixes = { "", "K", "M", "B", "T" };

        /// <summary>
        /// A number whose whole part has more than maxDigits digits is shortened by thousands with
        /// a suffix (K, M, B, T) and keeps at most decimals decimals, trailing zeros dropped:
        /// FormatNumber(12345, 4, 2) gives "12.35K". A number that fits is written whole, with a
        /// thousands separator when grouping is 1 and without one when it is 2:
        /// FormatNumber(1500, 4, 2, 1) gives "1,500", FormatNumber(1500, 4, 2, 2) gives "1500".
        /// </summary>
        public static string FormatNumber(double value, int maxDigits = 9, int decimals = 0, int grouping = 1)
        {
            double abs = Math.Abs(value);
            int suffix = 0;
            while (suffix < Suffixes.Length - 1 && Math.Floor(abs).ToString("0", CultureInfo.InvariantCulture).Length > maxDigits)
            {
                abs /= 1000.0;
                suffix++;
            }
            string sign = value < 0 ? "-" : "";
            if (suffix == 0)
            {
                return sign + Math.Round(abs).ToString(grouping == 1 ? "#,0" : "0", CultureInfo.InvariantCulture);
            }
            double rounded = Math.Round(abs, Math.Max(0, decimals), MidpointRounding.AwayFromZero);
            string format = decimals > 0 ? "0." + new string('#', decimals) : "0";
            return sign + rounded.ToString(format, CultureInfo.InvariantCulture) + Suffixes[suffix];
        }

        public static string FormatNumber(this int value)
        {
            return FormatNumber((double)value);
        }

        /// <summary>
        /// A ratio written as a percentage with at most one decimal: 0.125 gives "12.5%".
        /// </summary>
        public static string FormatPercentage(double value)
        {
            return Math.Round(value * 100.0, 1).ToString("0.#", CultureInfo.InvariantCulture) + "%";
        }

        /// <summary>
        /// With clock, "hh:mm:ss" (days first as "1d " when there are any). Without, the two largest
        /// units that are not zero: "2d 5h", "5h 12m", "12m 30s", "30s". Negative times read as 0.
        /// </summary>
        public static string FormatTime(double milliseconds, bool clock = false)
        {
            TimeSpan span = TimeSpan.FromMilliseconds(Math.Max(0, milliseconds));
            if (clock)
            {
                string text = string.Format("{0:D2}:{1:D2}:{2:D2}", span.Hours, span.Minutes, span.Seconds);
                return span.Days > 0 ? span.Days + "d " + text : text;
            }
            List<string> parts = new List<string>();
            if (span.Days > 0) parts.Add(span.Days + "d");
            if (span.Hours > 0) parts.Add(span.Hours + "h");
            if (span.Minutes > 0) parts.Add(span.Minutes + "m");
            if (span.Seconds > 0 || parts.Count == 0) parts.Add(span.Seconds + "s");
            return string.Join(" ", parts.GetRange(0, Math.Min(2, parts.Count)));
        }

        public static string FormatTime(TimeSpan time, bool clock = false)
        {
            return FormatTime(time.TotalMilliseconds, clock);
        }

        /// <summary>
        /// The time left until end.
        /// </summary>
        public static string FormatTime(DateTime end, bool clock = false)
        {
            return FormatTime((end - DateTime.UtcNow).TotalMilliseconds, clock);
        }

        /// <summary>
        /// Hours, minutes and seconds joined by delimiter, each written with numberFormat. Hours are
        /// left out when there are none, unless showHours is set: FormatTimeWithDelemiter(90 s,
        /// ":", false, "D2") gives "01:30".
        /// </summary>
        public static string FormatTimeWithDelemiter(TimeSpan time, string delimiter, bool showHours, string numberFormat)
        {
            if (time < TimeSpan.Zero)
            {
                time = TimeSpan.Zero;
            }
            int hours = (int)time.TotalHours;
            string minutesAndSeconds = time.Minutes.ToString(numberFormat) + delimiter + time.Seconds.ToString(numberFormat);
            return hours > 0 || showHours ? hours.ToString(numberFormat) + delimiter + minutesAndSeconds : minutesAndSeconds;
        }

        /// <summary>
        /// The date in the current language when the localization is up, otherwise as yyyy-MM-dd.
        /// </summary>
        public static string FormatDate(DateTime date)
        {
            var localization = Managers.LocalizationManager.LocalizationComponent;
            return localization != null ? localization.FormatDate(date) : date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        public static string ToUpper(string text)
        {
            return text?.ToUpper(CultureInfo.CurrentCulture);
        }
    }
}
