using Framework.Definitions.Transform;

namespace Common.Message.ApprovalPipelineMessages
{
    public class SearchBulkBatchDetailsReq : TransformRequestBase
    {
        /// <summary>
        /// The batches' ids separated by commas, as ManualSettlement takes them
        /// </summary>
        public string BatchIdsList { get; set; }
    }
}
