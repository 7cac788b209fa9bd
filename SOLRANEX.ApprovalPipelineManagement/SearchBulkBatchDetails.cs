using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.ApprovalPipelineMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ApprovalPipelineManagement
{
    public class SearchBulkBatchDetails : SearchBulkBatchDetails<SearchBulkBatchDetailsReq, SearchBulkBatchDetailsRes>
    {
    }

    /// <summary>
    /// The AMS transactions of the approval batches listed (their ids separated by commas, as the manual settlement takes them); a bank's
    /// user names its bank's batches alone (those of its bank's makers)
    /// </summary>
    public class SearchBulkBatchDetails<T, R> : TransformOperationBase<T, R>
        where T : SearchBulkBatchDetailsReq, new()
        where R : SearchBulkBatchDetailsRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            long id = 0;
            var ids = (requestParameter.BatchIdsList ?? string.Empty).Split(',').Select(s => s.Trim()).ToList();
            if (ids.Any(s => !long.TryParse(s, out id) || id <= 0 || (profile.BankId.HasValue && ApprovalBatchDBHelper.GetApprovalBatch(id) is Common.DbPropertyLayer.ApprovalBatch batch
                && UserProfileDBHelper.GetUserProfile(batch.MakerId)?.BankId != profile.BankId)))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            responseParameter.ApprovalBatchDetails = ApprovalBatchDetailDBHelper.GetApprovalBatchTransactions(ids.Select(long.Parse).Distinct().ToList());
            responseParameter.TotalCount = responseParameter.ApprovalBatchDetails.Count;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
