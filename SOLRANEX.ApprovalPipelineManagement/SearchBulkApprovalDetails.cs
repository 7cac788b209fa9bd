/*
 * Returns the rows of one bulk approval file, filtered by the requested status, together with the
 * file record itself.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.ApprovalPipelineMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ApprovalPipelineManagement
{
    public class SearchBulkApprovalDetails : SearchBulkApprovalDetails<SearchBulkApprovalDetailsReq, SearchBulkApprovalDetailsRes>
    {
    }

    /// <summary>
    /// The rows of a bulk approval file of the user's bank, of the status asked, with what came of each
    /// </summary>
    public class SearchBulkApprovalDetails<T, R> : TransformOperationBase<T, R>
        where T : SearchBulkApprovalDetailsReq, new()
        where R : SearchBulkApprovalDetailsRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.BulkApprovalMaster = BulkApprovalMasterDBHelper.GetBulkApprovalMaster(requestParameter.BulkApprovalMasterId);
            // A caller tied to a bank may read only files of that bank, while a caller with no
            // BankId passes this check for any file. A missing file and a file of another bank
            // both give the same InvalidRequest.
            if (responseParameter.BulkApprovalMaster == null || (profile.BankId.HasValue && profile.BankId.Value != responseParameter.BulkApprovalMaster.BankId))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            // Status is passed as given to the row lookup, the same lookup
            // SaveBulkApprovalPipeline calls with New to fetch undecided rows.
            responseParameter.BulkApprovalDetails = BulkApprovalDetailsDBHelper.GetBulkApprovalDetailsByMasterId(requestParameter.BulkApprovalMasterId, requestParameter.Status);
            responseParameter.TotalCount = responseParameter.BulkApprovalDetails.Count;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
