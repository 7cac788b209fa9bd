/*
 * Refund check request for the shadow balance: an int message type id, the Transaction, and
 * TxnAmount held as text.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using System;
using System.Collections.Generic;

namespace Common.Message.BalanceManagement
{
    public class ValidateRefundShadowBalanceReq : RequestBase
    {
        public int MessageTypeID { get; set; }
        public Transaction Transaction { get; set; }
        public string TxnAmount { get; set; }
    }
}
