/*
 * Search request for terminal merchant batches, optionally narrowed by a nullable merchant
 * reference.
 */
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class SearchMerchantBatchsReq : TransformRequestBase
    {
        public long? MerchantRefId { get; set; }
    }
}
