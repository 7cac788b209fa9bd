using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.FinancialTransactions.Operation
{
    /// <summary>
    /// A MoMo Pay transaction's transfer after delivery made now, not on its settlement day
    /// </summary>
    public class SettleNowReq : PayLinkRequestBase
    {
        public long TransactionId { get; set; }
    }
}
