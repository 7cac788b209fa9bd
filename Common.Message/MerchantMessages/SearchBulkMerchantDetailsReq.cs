/*
 * Request message selecting bulk merchant details by their long BulkMerchantMasterId.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class SearchBulkMerchantDetailsReq : TransformRequestBase
    {
        public long BulkMerchantMasterId { get; set; }
    }
}
