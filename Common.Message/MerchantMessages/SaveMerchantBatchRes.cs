/*
 * Response message returning a single long Id alongside the inherited response fields.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class SaveMerchantBatchRes : TransformResponseBase
    {
        public long Id { get; set; }
    }
}
