using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.FinancialTransactions.Operation
{
    /// <summary>
    /// The messages that a transaction was requested and answered with
    /// </summary>
    public class RequestAndResponceReq : PayLinkRequestBase
    {
        public long TransactionId { get; set; }
    }
}
