/*
 * Returns one row of a bulk approval file together with the approval pipeline row it points to.
 * The detail row is loaded first, then its master file. The request is rejected when either is
 * missing or when the caller's bank differs from the master's bank. A caller with no bank id
 * passes the bank check.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.ApprovalPipelineMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ApprovalPipelineManagement
{
    public class FetchBulkApprovalDetails : FetchBulkApprovalDetails<FetchBulkApprovalDetailsReq, FetchBulkApprovalDetailsRes>
    {
    }

    /// <summary>
    /// A row of a bulk approval file of the user's bank with its pipeline row
    /// </summary>
    public class FetchBulkApprovalDetails<T, R> : TransformOperationBase<T, R>
        where T : FetchBulkApprovalDetailsReq, new()
        where R : FetchBulkApprovalDetailsRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.BulkApprovalDetails = BulkApprovalDetailsDBHelper.GetBulkApprovalDetails(requestParameter.Id);
            // The master is null when the detail is missing, so the single check below covers both
            // cases.
            var master = responseParameter.BulkApprovalDetails == null ? null : BulkApprovalMasterDBHelper.GetBulkApprovalMaster(responseParameter.BulkApprovalDetails.BulkApprovalMasterId);
            if (master == null || (profile.BankId.HasValue && profile.BankId.Value != master.BankId))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            // The pipeline row is read only after the bank check, and its own bank is not compared
            // again.
            responseParameter.ApprovalPipeline = ApprovalPipelineDBHelper.GetApprovalPipeline(responseParameter.BulkApprovalDetails.PipelineId);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
