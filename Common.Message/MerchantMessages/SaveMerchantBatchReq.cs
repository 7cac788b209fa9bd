/*
 * Request message carrying one TerminalMerchantBatch, the same type FetchMerchantBatchRes returns.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class SaveMerchantBatchReq : TransformRequestBase
    {
        public TerminalMerchantBatch TerminalMerchantBatch { get; set; }
    }
}
