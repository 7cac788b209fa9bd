/*
 * Exposes the strings of the embedded ErrorMessages resource as static properties, each fetching
 * the entry whose key is the property's own name in the shared Culture. All the properties go
 * through one lazily built ResourceManager. Culture is a static setting, so it governs every read
 * after it is set. Lookups are not cached here, and a key absent from every culture yields null.
 */
using System.Globalization;
using System.Resources;

namespace Common.Constants.Resources
{
    public class ErrorMessages
    {
        /// <summary>
        /// Stays null until ResourceManager is first read; after that it holds the single manager
        /// used by all properties.
        /// </summary>
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                // The first read builds the manager; later reads return that instance without
                // rebuilding it.
                if (resourceMan == null)
                {
                    // The base name and the defining assembly together locate the embedded
                    // resources. A mismatch surfaces only when a property first calls GetString,
                    // as MissingManifestResourceException.
                    resourceMan = new ResourceManager("Common.Constants.Resources.ErrorMessages", typeof(ErrorMessages).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Left null, lookups use the thread's CurrentUICulture. Set to a culture, every caller
        /// receives that culture's text, falling back to parent and neutral resources for keys it
        /// lacks.
        /// </summary>
        public static CultureInfo Culture { get; set; }
        /// <summary>
        /// Each property name doubles as its resource key, so renaming a property without renaming
        /// the entry makes it return null.
        /// </summary>
        public static string AddressVerificationFailed => ResourceManager.GetString("AddressVerificationFailed", Culture);
        public static string AddressVerificationFailedAndCardSecurityCodeFailed => ResourceManager.GetString("AddressVerificationFailedAndCardSecurityCodeFailed", Culture);
        public static string AuthenticationFailed => ResourceManager.GetString("AuthenticationFailed", Culture);
        public static string AuthenticationNotSupported => ResourceManager.GetString("AuthenticationNotSupported", Culture);
        public static string BankDeclinedTransaction => ResourceManager.GetString("BankDeclinedTransaction", Culture);
        public static string BusinessError => ResourceManager.GetString("BusinessError", Culture);
        public static string CardholderAuthenticated => ResourceManager.GetString("CardholderAuthenticated", Culture);
        public static string CardholderNotEnrolled => ResourceManager.GetString("CardholderNotEnrolled", Culture);
        public static string CardholderNotEnrolledAuthScheme => ResourceManager.GetString("CardholderNotEnrolledAuthScheme", Culture);
        public static string CardholderNotVerified => ResourceManager.GetString("CardholderNotVerified", Culture);
        public static string CardSecurityCodeFailed => ResourceManager.GetString("CardSecurityCodeFailed", Culture);
        public static string CardSecurityCodeVerificationFailed => ResourceManager.GetString("CardSecurityCodeVerificationFailed", Culture);
        public static string CardTypeNotSupportedAuthentication => ResourceManager.GetString("CardTypeNotSupportedAuthentication", Culture);
        public static string DataSuppliedInvalid => ResourceManager.GetString("DataSuppliedInvalid", Culture);
        public static string DeferredTransaction => ResourceManager.GetString("DeferredTransaction", Culture);
        /// <summary>
        /// Case-sensitive key: the resource entry must start with the capitals DS exactly as
        /// written here.
        /// </summary>
        public static string DSCommunicationFailed => ResourceManager.GetString("DSCommunicationFailed", Culture);
        /// <summary>
        /// Keys are looked up verbatim, including the capital ID at the end of this one.
        /// </summary>
        public static string DuplicateSessionID => ResourceManager.GetString("DuplicateSessionID", Culture);
        public static string ErrorCommunicatingBank => ResourceManager.GetString("ErrorCommunicatingBank", Culture);
        public static string ExpiredCard => ResourceManager.GetString("ExpiredCard", Culture);
        public static string InsufficientFunds => ResourceManager.GetString("InsufficientFunds", Culture);
        public static string IssuerParsingError => ResourceManager.GetString("IssuerParsingError", Culture);
        public static string IssuerResponseInvalid => ResourceManager.GetString("IssuerResponseInvalid", Culture);
        public static string IssuerReturnedReferralResponse => ResourceManager.GetString("IssuerReturnedReferralResponse", Culture);
        public static string IssuerSystemError => ResourceManager.GetString("IssuerSystemError", Culture);
        public static string MerchantDSAuthenticationFailed => ResourceManager.GetString("MerchantDSAuthenticationFailed", Culture);
        public static string NoReplyFromBank => ResourceManager.GetString("NoReplyFromBank", Culture);
        public static string PaymentServerError => ResourceManager.GetString("PaymentServerError", Culture);
        /// <summary>
        /// A missing resource entry gives null, so callers showing this text need their own
        /// fallback when it is absent.
        /// </summary>
        public static string ResponseUnknown => ResourceManager.GetString("ResponseUnknown", Culture);
        public static string ShoppingTransactionLocked => ResourceManager.GetString("ShoppingTransactionLocked", Culture);
        public static string ThreeDSecureAuthenticationFailed => ResourceManager.GetString("ThreeDSecureAuthenticationFailed", Culture);
        public static string TransactionAborted => ResourceManager.GetString("TransactionAborted", Culture);
        public static string TransactionBeingProcessed => ResourceManager.GetString("TransactionBeingProcessed", Culture);
        public static string TransactionBlocked => ResourceManager.GetString("TransactionBlocked", Culture);
        public static string TransactionCancelled => ResourceManager.GetString("TransactionCancelled", Culture);
        public static string TransactionDeclined => ResourceManager.GetString("TransactionDeclined", Culture);
        public static string TransactionNotProcessed => ResourceManager.GetString("TransactionNotProcessed", Culture);
        public static string TransactionSuccessful => ResourceManager.GetString("TransactionSuccessful", Culture);
        public static string TransactionTypeNotSupported => ResourceManager.GetString("TransactionTypeNotSupported", Culture);
        /// <summary>
        /// Key and property share this exact spelling; changing one without the other breaks the
        /// lookup and yields null.
        /// </summary>
        public static string UnableToDetermined => ResourceManager.GetString("UnableToDetermined", Culture);
    }
}
