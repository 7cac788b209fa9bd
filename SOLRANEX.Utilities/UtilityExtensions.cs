using System.Text;
using Common.Constants.Resources;
using Common.DbPropertyLayer;

namespace SOLRANEX.Utilities
{
    public static class UtilityExtensions
    {
        /// <summary>
        /// Keeps the first six and the last four digits of a card number and masks the rest
        /// </summary>
        public static string MaskCard(this string cardNumber)
        {
            if (string.IsNullOrEmpty(cardNumber) || cardNumber.Length <= 10)
            {
                return cardNumber;
            }
            return cardNumber.Substring(0, 6) + new string('*', cardNumber.Length - 10) + cardNumber.Substring(cardNumber.Length - 4);
        }

        /// <summary>
        /// The text without its HTML tags
        /// </summary>
        public static string RemoveHtmlTags(this string text)
        {
            return text == null ? null : System.Text.RegularExpressions.Regex.Replace(text, "<[^>]*>", string.Empty);
        }

        /// <summary>
        /// Fills a mail template: each {PropertyName} is replaced by that property's value
        /// </summary>
        public static string ReplaceMailTemplete(this string template, NotificationObject notificationObject)
        {
            foreach (var property in typeof(NotificationObject).GetProperties())
            {
                template = template.Replace("{" + property.Name + "}", property.GetValue(notificationObject)?.ToString() ?? string.Empty);
            }
            return template;
        }

        /// <summary>
        /// The exported text, headed by the unicode disclaimer where the export applies it
        /// </summary>
        public static string AddUnicodeDisclaimer(this StringBuilder csv, bool isApplyUnicode)
        {
            return isApplyUnicode ? SOLRANEX_App_GlobalResources.UnicodeDisclaimer + "\r\n" + csv : csv.ToString();
        }
    }
}
