/*
 * Request for a merchant balance by bank and merchant; ParentId is the only optional field, and
 * MerchantRefId is a long here.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class FetchMerchantBalanceReq : TransformRequestBase
    {
        public long BankId { get; set; }
        public long MerchantRefId { get; set; }
        public long? ParentId { get; set; }
    }
}
