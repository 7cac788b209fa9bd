/*
 * Fields for creating a 3-D Secure transaction: merchant and order references, the amount and a
 * numeric currency code, card type, payment server, response and return URLs, hashes with their
 * type, and the 3DS ids. The caller also supplies TxnGuid and TxnStatus, and OriginalRequest holds
 * request text.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.ThreeDSServer
{
    public class CreateThreeDSTxnReq
    {
        public string AccessCode { get; set; }
        public decimal? Amount { get; set; }
        public string CardType { get; set; }
        public string Command { get; set; }
        public int Currency { get; set; }
        public string DateTimeLocalTrxn { get; set; }
        public string Gateway { get; set; }
        public string GatewayType { get; set; }
        /// <summary>
        /// Is3ds2 is a string rather than a bool, so the values it accepts are up to whoever reads
        /// it.
        /// </summary>
        public string Is3ds2 { get; set; }
        public string Lang { get; set; }
        public string MerchantAccount { get; set; }
        public string MerchantID { get; set; }
        public string MerchantName { get; set; }
        public string MerchTxnRef { get; set; }
        public string OrderInfo { get; set; }
        public string OriginalRequest { get; set; }
        public string PaymentServerURL { get; set; }
        public string ResponseURL { get; set; }
        public string ReturnURL { get; set; }
        /// <summary>
        /// SecureHash and SecureHashTxn are two separate hashes, and SecureHashType names their
        /// kind.
        /// </summary>
        public string SecureHash { get; set; }
        public string SecureHashTxn { get; set; }
        public string SecureHashType { get; set; }
        public string ThreeDSId { get; set; }
        public string ThreeDSXID { get; set; }
        public Guid TxnGuid { get; set; }
        public int TxnStatus { get; set; }
        public string Version { get; set; }
    }
}
