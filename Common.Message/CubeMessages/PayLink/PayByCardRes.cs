using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The card payment as the host answered it: approved (ActionCode 00) or declined; an authorization (IsAuthorization: a merchant
    /// that authorizes and captures) waits for its capture. SystemReference is the stored transaction's id
    /// </summary>
    public class PayByCardRes : PayLinkResponseBase
    {
        public string ActionCode { get; set; }
        public string AuthCode { get; set; }
        public bool IsAuthorization { get; set; }
        public string MerchantReference { get; set; }
        public string NetworkReference { get; set; }
        public string ReceiptNumber { get; set; }
        public long SystemReference { get; set; }
        public string TokenCard { get; set; }
        public string TokenCustomerId { get; set; }
    }
}
