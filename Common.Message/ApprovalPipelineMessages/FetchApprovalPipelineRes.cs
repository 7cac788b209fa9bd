/*
 * Response holding one approval pipeline entry and a list of DataAudit field changes, either of
 * which stays null unless filled.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.ApprovalPipelineMessages
{
    public class FetchApprovalPipelineRes : TransformResponseBase
    {
        public ApprovalPipeline ApprovalPipeline { get; set; }
        public List<DataAudit> DataAudit { get; set; }
    }
}
