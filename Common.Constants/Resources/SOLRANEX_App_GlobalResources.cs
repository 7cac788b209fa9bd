/*
 * Reads application-wide settings and texts from the embedded SOLRANEX_App_GlobalResources
 * resource through one lazily built ResourceManager and a static Culture. Most properties return
 * the raw string for the key equal to their name. Two properties turn their entry into a bool,
 * each with its own parsing rule, and both give false when the entry is missing.
 */
using System;
using System.Globalization;
using System.Resources;

namespace Common.Constants.Resources
{
    public class SOLRANEX_App_GlobalResources
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Common.Constants.Resources.SOLRANEX_App_GlobalResources", typeof(SOLRANEX_App_GlobalResources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Static and null by default, which means the thread's CurrentUICulture is used. It
        /// affects every property read, including the two flags.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string UnicodeDisclaimer => ResourceManager.GetString("UnicodeDisclaimer", Culture);
        public static string EnvironmentName => ResourceManager.GetString("EnvironmentName", Culture);
        /// <summary>
        /// Returned as raw text, not parsed to bool like the two flags below, so callers interpret
        /// the value themselves.
        /// </summary>
        public static string IsLibya => ResourceManager.GetString("IsLibya", Culture);
        public static string MailPoweredBy => ResourceManager.GetString("MailPoweredBy", Culture);
        public static string MerchantID => ResourceManager.GetString("MerchantID", Culture);
        public static string MerchantName => ResourceManager.GetString("MerchantName", Culture);
        public static string SupportTicketSendEmailBodyClosed => ResourceManager.GetString("SupportTicketSendEmailBodyClosed", Culture);
        public static string SupportTicketSendEmailBodyDefault => ResourceManager.GetString("SupportTicketSendEmailBodyDefault", Culture);
        public static string SupportTicketSendEmailSentFrom => ResourceManager.GetString("SupportTicketSendEmailSentFrom", Culture);
        public static string SupportTicketSendEmailSubject => ResourceManager.GetString("SupportTicketSendEmailSubject", Culture);
        public static string SystemNameForEmailTemplate => ResourceManager.GetString("SystemNameForEmailTemplate", Culture);
        public static string TerminalID => ResourceManager.GetString("TerminalID", Culture);
        /// <summary>
        /// Case-insensitive exact match: "TRUE" gives true, but " true" with spaces, "1", null or a
        /// missing entry all give false.
        /// </summary>
        public static bool CreateTerminalWithoutUser => string.Equals(ResourceManager.GetString("CreateTerminalWithoutUser", Culture), "true", StringComparison.OrdinalIgnoreCase);
        /// <summary>
        /// bool.TryParse ignores case and surrounding whitespace, so " True " gives true. "1",
        /// "yes", null or a missing entry give false without throwing.
        /// </summary>
        public static bool CreateMerchantWithoutUser => bool.TryParse(ResourceManager.GetString("CreateMerchantWithoutUser", Culture), out var value) && value;
        public static string PoweredBy => ResourceManager.GetString("PoweredBy", Culture);
        public static string WebSite => ResourceManager.GetString("WebSite", Culture);
        public static string CustomerReceiptPoweredBy => ResourceManager.GetString("CustomerReceiptPoweredBy", Culture);
        public static string TransactionManagementSystem => ResourceManager.GetString("TransactionManagementSystem", Culture);
        public static string TransactionReportFooter => ResourceManager.GetString("TransactionReportFooter", Culture);
    }
}
