/*
 * Request message naming a bulk refund master record by its long BulkRefundMasterId.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class SaveBulkRefundReq : TransformRequestBase
    {
        public long BulkRefundMasterId { get; set; }
    }
}
