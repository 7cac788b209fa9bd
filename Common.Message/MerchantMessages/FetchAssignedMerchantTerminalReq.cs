/*
 * Request message keyed by a required MerchantRefId; the nullable branch id and terminal type may
 * be left null.
 */
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class FetchAssignedMerchantTerminalReq : TransformRequestBase
    {
        public long? MerchantBranchId { get; set; }
        public int MerchantRefId { get; set; }
        public int? TerminalType { get; set; }
    }
}
