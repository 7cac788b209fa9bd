/*
 * Collects the fixed strings used to build MPGS REST requests: operation names, card-present
 * terminal descriptors, the API version and two address templates. It also holds an enum of
 * transaction steps and three message keys. An address is built by filling a template's five
 * placeholders in order, with the version taken from MPGSVersion.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    /// <summary>
    /// The names and values of Mastercard Payment Gateway Services' REST API (version 61) that the MPGS communicator sends;
    /// its 3-D Secure calls go to the gateway over HTTPS
    /// </summary>
    public class MPGSConstants
    {
        public const string ApplicationJson = "application/json";
        public const string AUTHENTICATE_PAYER = "AUTHENTICATE_PAYER";
        public const string authorizationMethod = "ONLINE";
        public const string cardPresenceCapability = "CARD_PRESENT";
        public const string CeateCheckoutSession = "CREATE_CHECKOUT_SESSION";
        public const string ContentType = "Content-Type";
        public const string INITIATE_AUTHENTICATION = "INITIATE_AUTHENTICATION";
        public const string MPGSCheck3DSURLFormat = "https://{0}/api/rest/version/{1}/merchant/{2}/order/{3}/transaction/{4}";
        /// <summary>
        /// Has the same text as MPGSCheck3DSURLFormat, so both templates give identical addresses
        /// for the same arguments.
        /// </summary>
        public const string MPGSInitiateAuthentIicationURLFormat = "https://{0}/api/rest/version/{1}/merchant/{2}/order/{3}/transaction/{4}";
        public const string MPGSVersion = "61";
        public const string onlineReasonCode = "NONE";
        public const string OperationCAPTURE = "CAPTURE";
        public const string OperationCheck3DS = "CHECK_3DS_ENROLLMENT";
        public const string PanEnteryCHIP = "CHIP";
        public const string PanEnteryKEYED = "KEYED";
        public const string PanEnterySWIPE = "SWIPE";
        public const string posTerminalAttened = "ATTENDED";
        public const string posTerminalLane = "ATTENDED_POS";
        public const string posTerminalLocationON = "MERCHANT_TERMINAL_ON_PREMISES";
        public const string ProcessAcsResult = "PROCESS_ACS_RESULT";
        public const string TransactionSource = "CARD_PRESENT";
    
        /// <summary>
        /// Members take the default values 0 to 16 in declaration order. Inserting a member in the
        /// middle shifts the number of every later member.
        /// </summary>
        public enum TransactionType
        {
            SENDCHECKENNROLLED,
            SENDINITIATEAUTHENTICATION,
            AUTHENTICATEPAYER,
            PROCESSACS,
            RETRIEVETRANSACTION,
            PAY,
            AUTHORIZE,
            PURCHASE,
            VOID,
            CeateCheckoutSession,
            MANUALPAY,
            Auth,
            AuthCapture,
            Verify,
            Authorization,
            NormalRefund,
            PartialRefund
        }

        /// <summary>
        /// These message keys hold text equal to their constant names.
        /// </summary>
        public const string MerchantNotAllowedAuthCapture = "MerchantNotAllowedAuthCapture";
        public const string MerchantNotAllowedPurchase = "MerchantNotAllowedPurchase";
        public const string MPGSTransactionNotFound = "MPGSTransactionNotFound";
    }
}
