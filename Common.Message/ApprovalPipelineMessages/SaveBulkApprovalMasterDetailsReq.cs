using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.ApprovalPipelineMessages
{
    public class SaveBulkApprovalMasterDetailsReq : TransformRequestBase
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
        /// <summary>
        /// The file's rows: each a pipeline row (PipelineId) and the decision on it (ApprovalStatus)
        /// </summary>
        public List<BulkApprovalDetails> BulkApprovalDetails { get; set; }
    }
}
