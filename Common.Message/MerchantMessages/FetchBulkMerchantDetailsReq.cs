/*
 * Request message carrying two long identifiers, a BulkMerchantMasterId and a separate Id.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class FetchBulkMerchantDetailsReq : TransformRequestBase
    {
        public long BulkMerchantMasterId { get; set; }
        public long Id { get; set; }
    }
}
