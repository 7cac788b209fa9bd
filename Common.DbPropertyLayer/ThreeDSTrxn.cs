/*
 * Carries the values for one 3-D Secure transaction and its gateway setup: amount, currency, card
 * type, merchant, order references, server and callback URLs, and a secure hash with its type.
 */
using SOLRANEX.Security;
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class ThreeDSTrxn
    {
        public string AccessCode { get; set; }
        public decimal? Amount { get; set; }
        public string CardType { get; set; }
        public string Command { get; set; }
        /// <summary>
        /// Currency is a non-nullable int, so it reads 0 when unset, while Amount is a nullable
        /// decimal.
        /// </summary>
        public int Currency { get; set; }
        public string Gateway { get; set; }
        public string GatewayType { get; set; }
        /// <summary>
        /// Is3ds2 is a string, not a bool.
        /// </summary>
        public string Is3ds2 { get; set; }
        public string Lang { get; set; }
        public string MerchantAccount { get; set; }
        public string MerchantName { get; set; }
        public string MerchTxnRef { get; set; }
        public string OrderInfo { get; set; }
        public string PaymentServerURL { get; set; }
        public string ResponseURL { get; set; }
        public string ReturnURL { get; set; }
        public string SecureHash { get; set; }
        public string SecureHashType { get; set; }
        public string ThreeDSId { get; set; }
        public string ThreeDSXID { get; set; }
        public string Version { get; set; }
    }
}
