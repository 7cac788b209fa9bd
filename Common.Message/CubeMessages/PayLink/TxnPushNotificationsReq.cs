/*
 * A pay-link request that describes one transaction for a push notification: its action code,
 * amount and tip, currency, references, payer, scheme, authorization time and message. Every value
 * is text, SystemReference included, which the other pay-link messages hold as a long. Only
 * TxnType (a TransactionTypeLookup) and the optional SID have other types.
 */
using System;
using System.Collections.Generic;
using SOLRANEX.Utilities;

namespace Common.Message.CubeMessages.PayLink
{
    public class TxnPushNotificationsReq : PayLinkRequestBase
    {
        public string ActionCode { get; set; }
        public string Amount { get; set; }
        public string Currency { get; set; }
        public string MerchantReference { get; set; }
        public string NetworkReference { get; set; }
        public string PaidThrough { get; set; }
        public string PayerAccount { get; set; }
        public string PayerName { get; set; }
        public string Scheme { get; set; }
        public string SystemReference { get; set; }
        public string Tip { get; set; }
        public TransactionTypeLookup TxnType { get; set; }
        public string AuthorizationDateTime { get; set; }
        public string Message { get; set; }
        public int? SID { get; set; }
        public string Token { get; set; }
    }
}
