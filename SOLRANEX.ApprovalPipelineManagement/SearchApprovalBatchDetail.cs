using System.Collections.Generic;
using Common.Constants;
using Common.Exceptions;
using Common.Message.ApprovalPipelineMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ApprovalPipelineManagement
{
    public class SearchApprovalBatchDetail : SearchApprovalBatchDetail<SearchApprovalBatchDetailReq, SearchApprovalBatchDetailRes>
    {
    }

    /// <summary>
    /// An approval batch with the AMS transactions it holds; a bank's user sees its bank's batches alone (those of its bank's makers)
    /// </summary>
    public class SearchApprovalBatchDetail<T, R> : TransformOperationBase<T, R>
        where T : SearchApprovalBatchDetailReq, new()
        where R : SearchApprovalBatchDetailRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.ApprovalBatch = ApprovalBatchDBHelper.GetApprovalBatch(requestParameter.BatchId);
            if (responseParameter.ApprovalBatch == null
                || (profile.BankId.HasValue && UserProfileDBHelper.GetUserProfile(responseParameter.ApprovalBatch.MakerId)?.BankId != profile.BankId))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            responseParameter.ApprovalBatchDetails = ApprovalBatchDetailDBHelper.GetApprovalBatchTransactions(new List<long> { requestParameter.BatchId });
            responseParameter.TotalCount = responseParameter.ApprovalBatchDetails.Count;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
