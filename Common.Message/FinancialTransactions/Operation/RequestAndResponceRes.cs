/*
 * Response that lists the decrypted messages logged for the transaction named in
 * RequestAndResponceReq.
 */
using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.FinancialTransactions.Operation
{
    public class RequestAndResponceRes : PayLinkResponseBase
    {
        public List<TransactionCommunication> Messages { get; set; }
    }
}
