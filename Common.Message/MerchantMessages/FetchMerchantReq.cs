/*
 * Request message offering several merchant keys and filters; the value-type fields default to
 * zero or false when unset, while the string fields default to null.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class FetchMerchantReq : TransformRequestBase
    {
        public string AcquirerId { get; set; }
        public bool AggregatorServices { get; set; }
        public long BankId { get; set; }
        public bool IncludeDeleted { get; set; }
        public decimal MerchantId { get; set; }
        public string MerchantName { get; set; }
        public int MerchantRefId { get; set; }
    }
}
