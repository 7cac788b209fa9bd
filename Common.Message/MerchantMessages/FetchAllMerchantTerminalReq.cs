/*
 * Request message that selects a merchant by its integer MerchantRefId.
 */
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class FetchAllMerchantTerminalReq : TransformRequestBase
    {
        public int MerchantRefId { get; set; }
    }
}
