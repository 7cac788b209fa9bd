/*
 * Request message naming one merchant branch by its long Id.
 */
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class FetchMerchantBranchReq : TransformRequestBase
    {
        public long Id { get; set; }
    }
}
