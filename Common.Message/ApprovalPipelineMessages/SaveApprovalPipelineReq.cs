using Framework.Definitions.Transform;

namespace Common.Message.ApprovalPipelineMessages
{
    public class SaveApprovalPipelineReq : TransformRequestBase
    {
        public long Id { get; set; }
        /// <summary>
        /// The checker's decision: PipelineStatus.Approved or Rejected
        /// </summary>
        public int Status { get; set; }
    }
}
