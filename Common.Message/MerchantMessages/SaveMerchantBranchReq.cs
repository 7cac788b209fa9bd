/*
 * Request message carrying one MerchantBranch record as its only payload.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class SaveMerchantBranchReq : TransformRequestBase
    {
        public MerchantBranch MerchantBranch { get; set; }
    }
}
