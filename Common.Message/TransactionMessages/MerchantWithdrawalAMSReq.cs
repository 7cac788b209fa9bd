/*
 * Request carrying a Merchant entity and an AMSTransactionAmount that is held as an int rather
 * than a decimal.
 */
using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class MerchantWithdrawalAMSReq : TransformRequestBase
    {
        public int AMSTransactionAmount { get; set; }
        public Merchant Merchant { get; set; }
    }
}
