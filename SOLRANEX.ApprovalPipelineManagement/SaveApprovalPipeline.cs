using Common.Message.ApprovalPipelineMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ApprovalPipelineManagement
{
    public class SaveApprovalPipeline : SaveApprovalPipeline<SaveApprovalPipelineReq, SaveApprovalPipelineRes>
    {
    }

    /// <summary>
    /// A checker approves a submitted pipeline row (its stored request then takes effect) or rejects it (PipelineStatus)
    /// </summary>
    public class SaveApprovalPipeline<T, R> : TransformOperationBase<T, R>
        where T : SaveApprovalPipelineReq, new()
        where R : SaveApprovalPipelineRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            ApprovalPipelineDecision.Decide(ApprovalPipelineDBHelper.GetApprovalPipeline(requestParameter.Id), profile, requestParameter.Status, requestParameter.SessionId, false);
            responseParameter.PipelineId = requestParameter.Id;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
