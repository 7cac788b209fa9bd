/*
 * Starts the decisions of a stored bulk approval file. Execute checks that the file exists and
 * belongs to the caller, moves it from New to InProcess, and hands it to Decide on a background
 * task, returning success before any row is decided. Decide walks the file's New rows and applies
 * each row's decision through ApprovalPipelineDecision. It records Succeeded or Failed on each
 * row, then marks the file Completed or CompletedWithErrors. StopSaveBulkApproval works with
 * Decide through the shared master status, which Decide rereads before each row.
 */
using System;
using System.Threading.Tasks;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.ApprovalPipelineMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ApprovalPipelineManagement
{
    public class SaveBulkApprovalPipeline : SaveBulkApprovalPipeline<SaveBulkApprovalReq, SaveBulkApprovalRes>
    {
    }

    /// <summary>
    /// Carries out a new bulk approval file of the user in the background: the decision of each row on its pipeline row, as the
    /// user's (SaveApprovalPipeline's rules), until the rows end or the file is stopped (StopSaveBulkApproval)
    /// </summary>
    public class SaveBulkApprovalPipeline<T, R> : TransformOperationBase<T, R>
        where T : SaveBulkApprovalReq, new()
        where R : SaveBulkApprovalRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var master = BulkApprovalMasterDBHelper.GetBulkApprovalMaster(requestParameter.BulkApprovalMasterId);
            if (master == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            if (master.UserId != profile.UserId)
            {
                throw new SOLRANEXNotAuthorizedException(UserModuleConstants.UserNotAuthorizes);
            }
            // The status change is the start guard. A false result means the file was not New (for
            // example already InProcess or Completed), so the request fails and no task is
            // started.
            if (!BulkApprovalMasterDBHelper.UpdateBulkApprovalMasterStatus(master.Id, (int)BulkApprovalMasterStatus.New, (int)BulkApprovalMasterStatus.InProcess))
            {
                throw new SOLRANEXBusinessException("This file is not enabled to save, Current status " + ((BulkApprovalMasterStatus)master.Status).ToString());
            }
            // The profile is held in a local so that the background task decides rows as this
            // caller.
            var checker = profile;
            // The task is not awaited, so the caller sees progress and outcome only through the
            // master and row statuses.
            Task.Run(() => Decide(master.Id, checker));
            responseParameter.Success = SuccessEnum.Success;
        }

        private static void Decide(long masterId, UserProfile checker)
        {
            try
            {
                var failed = false;
                // Only rows still New are fetched.
                foreach (var details in BulkApprovalDetailsDBHelper.GetBulkApprovalDetailsByMasterId(masterId, (int)BulkApprovalDetailsStatus.New))
                {
                    // Rereading the master before every row lets a stop take effect between rows.
                    // The row in progress finishes, later rows stay New, and the master keeps its
                    // Stopped status because this return skips the final update.
                    if (BulkApprovalMasterDBHelper.GetBulkApprovalMaster(masterId).Status != (int)BulkApprovalMasterStatus.InProcess)
                    {
                        return; // stopped
                    }
                    try
                    {
                        ApprovalPipelineDecision.Decide(ApprovalPipelineDBHelper.GetApprovalPipeline(details.PipelineId), checker, details.ApprovalStatus, null, true);
                        details.Status = (int)BulkApprovalDetailsStatus.Succeeded;
                    }
                    catch (Exception ex)
                    {
                        // A failing row does not end the loop. Its error message is kept on the
                        // row, and the flag makes the file end as CompletedWithErrors.
                        details.Status = (int)BulkApprovalDetailsStatus.Failed;
                        details.Message = ex.Message;
                        failed = true;
                    }
                    details.UpdateDate = DateTime.Now;
                    BulkApprovalDetailsDBHelper.SaveBulkApprovalDetails(details);
                }
                // The final change only moves the file out of InProcess. For example, three rows
                // with one failure end as CompletedWithErrors, and three successes end as
                // Completed.
                BulkApprovalMasterDBHelper.UpdateBulkApprovalMasterStatus(masterId, (int)BulkApprovalMasterStatus.InProcess,
                    failed ? (int)BulkApprovalMasterStatus.CompletedWithErrors : (int)BulkApprovalMasterStatus.Completed);
            }
            catch (Exception ex)
            {
                // An error outside a single row, such as failing to read the rows or the master,
                // is logged and the file is moved from InProcess to CompletedWithErrors.
                LogManager.LogException(ex);
                BulkApprovalMasterDBHelper.UpdateBulkApprovalMasterStatus(masterId, (int)BulkApprovalMasterStatus.InProcess, (int)BulkApprovalMasterStatus.CompletedWithErrors);
            }
        }
    }
}
