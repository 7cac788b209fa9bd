using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.MTNRefund
{
    /// <summary>
    /// A refund of a MoMo Pay sale from the merchant's MoMo account, once the merchant authorized it at MTN (its callback), amounts in the currency's smallest unit
    /// </summary>
    public class MTNRefundReq : PayLinkRequestBase
    {
        public long TransactionId { get; set; }
        public long? MasterTransactionId { get; set; }
        public long TransactionAmount { get; set; }
        public long? TransactionDeliveryAmount { get; set; }
        public long? TransactionLogisticFees { get; set; }
        public string BaseURL { get; set; }
    }
}
