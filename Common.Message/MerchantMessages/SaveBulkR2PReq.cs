/*
 * Request message naming a bulk R2P master record by its long id.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class SaveBulkR2PReq : TransformRequestBase
    {
        public long BulkR2PMasterId { get; set; }
    }
}
