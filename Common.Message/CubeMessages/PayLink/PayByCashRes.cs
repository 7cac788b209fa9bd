/*
 * Answers a PayByCashReq with the pay-link result (Success, Message), the merchant's reference,
 * the SystemReference and the transaction date as text.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The stored cash payment
    /// </summary>
    public class PayByCashRes : PayLinkResponseBase
    {
        public string MerchantReference { get; set; }
        public long SystemReference { get; set; }
        public string TxnDate { get; set; }
    }
}
