/*
 * Request with a nullable MerchantBranchId (long) and MerchantRefId (int), so null and 0 stay
 * distinct for both.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class SearchTerminalsLastTransactionReq : TransformRequestBase
    {
        public long? MerchantBranchId { get; set; }
        public int? MerchantRefId { get; set; }
    }
}
