using Common.Message.ApprovalPipelineMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ApprovalPipelineManagement
{
    public class SearchApprovalBatch : SearchApprovalBatch<SearchApprovalBatchReq, SearchApprovalBatchRes>
    {
    }

    /// <summary>
    /// The approval batches of makers of the user's bank (all, for a user of no bank), of the maker, status and kind asked, newest first
    /// </summary>
    public class SearchApprovalBatch<T, R> : TransformOperationBase<T, R>
        where T : SearchApprovalBatchReq, new()
        where R : SearchApprovalBatchRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.ApprovalBatches = ApprovalBatchDBHelper.SearchApprovalBatches(profile.BankId, requestParameter.MakerId, requestParameter.Status, requestParameter.IsSettle);
            responseParameter.TotalCount = responseParameter.ApprovalBatches.Count;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
