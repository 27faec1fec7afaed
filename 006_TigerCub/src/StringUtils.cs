using System;
using System.ComponentModel;
using System.Reflection;

namespace Utilities
{
    /// <summary>
    /// How dates, times, intervals and readings are shown and exported.
    /// </summary>
    public static class StringUtils
    {
        public static string FormatDateTime(DateTime dt)
        {
            return FormatDate(dt) + " " + FormatTime(dt);
        }

        public static string FormatDate(DateTime dt)
        {
            return dt.ToShortDateString();
        }

        public static string FormatTime(DateTime dt)
        {
            return dt.ToLongTimeString();
        }

        /// <summary>
        /// For example 5 gives "5 seconds", 120 gives "2 minutes" and 90 "1 minutes 30 seconds".
        /// </summary>
        public static string FormatInterval(int seconds)
        {
            if (seconds < 60)
                return seconds + " " + Language.Language.seconds;
            if (seconds % 60 == 0)
                return (seconds / 60) + " " + Language.Language.minutes;
            return (seconds / 60) + " " + Language.Language.minutes + " " + (seconds % 60) + " " + Language.Language.seconds;
        }

        /// <summary>
        /// PPB resolution shows three decimals (one ppb), otherwise one.
        /// </summary>
        public static string FormatReading(double value, bool ppb)
        {
            return value.ToString(ppb ? "0.000" : "0.0");
        }

        /// <summary>
        /// Quotes a value holding a comma, quote or line break so it stays one CSV field.
        /// </summary>
        public static string GetExportableValue(string text)
        {
            if (text == null)
                return "";
            if (text.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) < 0)
                return text;
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// The [Description] text of an enum value, or its name when it has none.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            if (field != null)
            {
                DescriptionAttribute[] attrs = (DescriptionAttribute[])field.GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attrs.Length > 0)
                    return attrs[0].Description;
            }
            return value.ToString();
        }

        public static string LimitLength(this string text, int length)
        {
            if (text == null || text.Length <= length)
                return text;
            return text.Substring(0, length);
        }
    }
}
