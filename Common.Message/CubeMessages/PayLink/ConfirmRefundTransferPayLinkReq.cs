using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Refunds a card payment of the merchant (its SystemReference, else its NetworkReference): the amount in the currency's
    /// smallest unit, what is left of the payment where none is given
    /// </summary>
    public class ConfirmRefundTransferPayLinkReq : PayLinkRequestBase
    {
        public long SystemReference { get; set; }
        public string NetworkReference { get; set; }
        public string AmountTrxn { get; set; }
        public string RefundReason { get; set; }
    }
}
