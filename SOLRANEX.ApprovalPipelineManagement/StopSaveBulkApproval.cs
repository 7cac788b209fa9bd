/*
 * Stops a bulk approval file that SaveBulkApprovalPipeline is running. Only the user who owns the
 * file may stop it, and only while it is InProcess.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.ApprovalPipelineMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ApprovalPipelineManagement
{
    public class StopSaveBulkApproval : StopSaveBulkApproval<StopSaveBulkApprovalReq, StopSaveBulkApprovalRes>
    {
    }

    /// <summary>
    /// Stops the user's bulk approval file that is being carried out: its rows not reached yet stay undecided
    /// </summary>
    public class StopSaveBulkApproval<T, R> : TransformOperationBase<T, R>
        where T : StopSaveBulkApprovalReq, new()
        where R : StopSaveBulkApprovalRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var master = BulkApprovalMasterDBHelper.GetBulkApprovalMaster(requestParameter.BulkApprovalMasterId);
            if (master == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            // The owner check compares user ids, so another user of the same bank is refused as
            // not authorized.
            if (master.UserId != profile.UserId)
            {
                throw new SOLRANEXNotAuthorizedException(UserModuleConstants.UserNotAuthorizes);
            }
            // Moving InProcess to Stopped is what halts the background loop, which checks the
            // status before each row. Rows already decided keep their results and the rest stay
            // New. A false result means the file was not InProcess, for example New or Completed.
            if (!BulkApprovalMasterDBHelper.UpdateBulkApprovalMasterStatus(master.Id, (int)BulkApprovalMasterStatus.InProcess, (int)BulkApprovalMasterStatus.Stopped))
            {
                // The status shown is the one read above, before the change was tried.
                throw new SOLRANEXBusinessException("This file is not enabled to stop execution, Current status " + ((BulkApprovalMasterStatus)master.Status).ToString());
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
