using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.ApprovalPipelineMessages
{
    public class SaveApprovalBatchReq : TransformRequestBase
    {
        /// <summary>
        /// A batch to settle, or to suspect (a part of the settled batch ParentId)
        /// </summary>
        public bool IsSettle { get; set; }
        public long? ParentId { get; set; }
        public List<int> AMSTransactionIds { get; set; }
    }
}
