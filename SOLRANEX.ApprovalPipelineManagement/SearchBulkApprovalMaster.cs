using Common.Message.ApprovalPipelineMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ApprovalPipelineManagement
{
    public class SearchBulkApprovalMaster : SearchBulkApprovalMaster<SearchBulkApprovalMasterReq, SearchBulkApprovalMasterRes>
    {
    }

    /// <summary>
    /// The bulk approval files of the user's bank (all, for a user of no bank) of the status asked, newest first
    /// </summary>
    public class SearchBulkApprovalMaster<T, R> : TransformOperationBase<T, R>
        where T : SearchBulkApprovalMasterReq, new()
        where R : SearchBulkApprovalMasterRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.BulkApprovalMasters = BulkApprovalMasterDBHelper.SearchBulkApprovalMaster(profile.BankId, requestParameter.Status);
            responseParameter.TotalCount = responseParameter.BulkApprovalMasters.Count;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
