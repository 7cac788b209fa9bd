using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.MoMoPayManagement
{
    /// <summary>
    /// A refund of a MoMo Pay master transaction's part (or of the whole of it), amounts in the currency's smallest unit
    /// </summary>
    public class MomoPayRefundTransferReq : PayLinkRequestBase
    {
        public long? TransactionId { get; set; }
        public long? MasterTransactionId { get; set; }
        public bool IsMaster { get; set; }
        public long TransactionAmount { get; set; }
        public long? TransactionDeliveryAmount { get; set; }
        public long? TransactionLogisticFees { get; set; }
    }
}
