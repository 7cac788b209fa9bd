using Common.Message.ApprovalPipelineMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ApprovalPipelineManagement
{
    public class SearchApprovalPipeline : SearchApprovalPipeline<SearchApprovalPipelineReq, SearchApprovalPipelineRes>
    {
    }

    /// <summary>
    /// The pipeline rows of the user's bank (a user of no bank: of the bank asked), of the status, operation and maker asked, newest first
    /// </summary>
    public class SearchApprovalPipeline<T, R> : TransformOperationBase<T, R>
        where T : SearchApprovalPipelineReq, new()
        where R : SearchApprovalPipelineRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.ApprovalPipelines = ApprovalPipelineDBHelper.SearchApprovalPipelines(profile.BankId ?? requestParameter.BankId, requestParameter.Status,
                requestParameter.OperationType, requestParameter.MakerId);
            responseParameter.TotalCount = responseParameter.ApprovalPipelines.Count;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
