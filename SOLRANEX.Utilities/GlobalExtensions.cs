using System.Text.RegularExpressions;

namespace SOLRANEX.Utilities
{
    public static class GlobalExtensions
    {
        /// <summary>
        /// The text made safe for a CSV cell: separators, quotes and line breaks become spaces
        /// </summary>
        public static string UnicodeSpecialCharacters(this string text)
        {
            return text == null ? null : Regex.Replace(text, "[,\"\\r\\n\\t]", " ");
        }

        /// <summary>
        /// The card number masked as UtilityExtensions.MaskCard masks it
        /// </summary>
        public static string MaskCard(string cardNumber)
        {
            return UtilityExtensions.MaskCard(cardNumber);
        }
    }
}
