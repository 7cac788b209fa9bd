using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.FinancialTransactions.Operation
{
    /// <summary>
    /// A MoMo Pay master transaction's legs: its sub-merchants' parts and their settlement after delivery
    /// </summary>
    public class GetLegsReq : PayLinkRequestBase
    {
        public long MasterTransactionId { get; set; }
    }
}
