/*
 * Response that returns the reference id of the transfer that SettleNowReq made at once.
 */
using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.FinancialTransactions.Operation
{
    public class SettleNowRes : PayLinkResponseBase
    {
        public string ReferenceId { get; set; }
    }
}
