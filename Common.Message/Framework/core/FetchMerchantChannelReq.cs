/*
 * Request that identifies a merchant in up to three forms (a Merchant object, a decimal MerchantId
 * or a nullable MerchantRefId) and asks for that merchant's channel settings.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.Framework.core
{
    public class FetchMerchantChannelReq : TransformRequestBase
    {
        public Merchant Merchant { get; set; }
        public decimal MerchantId { get; set; }
        public long? MerchantRefId { get; set; }
    }
}
