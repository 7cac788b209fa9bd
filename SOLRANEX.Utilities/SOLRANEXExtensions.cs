/*
 * Extension helpers for strings and dates: the current time shifted by a fixed offset, phone
 * number normalisation, lenient enum parsing, fixed-width padding and Unix timestamps.
 */
using System;

namespace SOLRANEX.Utilities
{
    public static class SOLRANEXExtensions
    {
        /// <summary>
        /// The receiver's value is not read. The result is always the current UTC time plus three
        /// hours, and it keeps the Utc Kind from UtcNow.
        /// </summary>
        public static DateTime CorrectNow(this DateTime dt)
        {
            return DateTime.UtcNow.AddHours(3);
        }
        public static string ToRemovePlusSignFromMobileNumber(this string data)
        {
            if (!string.IsNullOrWhiteSpace(data))
            {
                if (data.StartsWith("+"))
                {
                    // Runs only when the number starts with "+". Every "+" becomes "00" and all
                    // spaces are removed, so "+12 34" becomes "001234", while "12 34" is returned
                    // unchanged.
                    data = data.Replace("+", "00").Replace(" ", string.Empty);
                }
            }
            return data;
        }
        public static T ToEnum<T>(this string value) where T : struct
        {
            // Names are matched ignoring case. Null, empty or unknown text, including numeric
            // strings such as "1", returns the first entry of Enum.GetValues.
            if (string.IsNullOrEmpty(value) || !Array.Exists(Enum.GetNames(typeof(T)), n => string.Equals(n, value, StringComparison.OrdinalIgnoreCase)))
            {
                return ((T[])Enum.GetValues(typeof(T)))[0];
            }

            return (T)Enum.Parse(typeof(T), value, true);
        }
        public static string PadRightExact(this string str, int totalWidth, char paddingChar = ' ')
        {
            if (str == null || totalWidth < 0) return str;
            if (str.Length <= totalWidth) return str.PadRight(totalWidth, paddingChar);
            // Longer strings are cut to their first totalWidth characters, so "abcdef" with width
            // 3 gives "abc". PadLeftExact truncates the same way.
            return str.Substring(0, totalWidth);
        }

        public static string PadLeftExact(this string str, int totalWidth, char paddingChar = ' ')
        {
            if (str == null || totalWidth < 0) return str;
            if (str.Length <= totalWidth) return str.PadLeft(totalWidth, paddingChar);
            return str.Substring(0, totalWidth);
        }

        public static long ToUnixTime(this DateTime date)
        {
            var origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // DateTime subtraction ignores Kind, so a local time is counted as if it were UTC.
            // Convert.ToInt64 rounds fractional seconds to the nearest whole second.
            return Convert.ToInt64((date - origin).TotalSeconds);
        }
    }
}
