using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ApprovalPipelineManagement
{
    /// <summary>
    /// A checker's decision on a submitted pipeline row, taken one by one (SaveApprovalPipeline) or by a bulk approval file
    /// </summary>
    public static class ApprovalPipelineDecision
    {
        public const string NotPending = "This request is already approved or rejected.";

        /// <summary>
        /// Approves the row (its stored request is run by its operation for the checker, whose approval permission lets it run
        /// instead of being submitted again) or rejects it (nothing runs); either sets its status. The checker is another user of
        /// the row's bank with the approval permission of the row's operation
        /// </summary>
        public static void Decide(ApprovalPipeline row, UserProfile checker, int status, string sessionId, bool isBackgroundTask)
        {
            if (row == null || (status != (int)PipelineStatus.Approved && status != (int)PipelineStatus.Rejected))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            if (row.Status != (int)PipelineStatus.Submitted)
            {
                throw new SOLRANEXBusinessException(NotPending);
            }
            var runner = PipelineRequestRunner.For(row.OperationType);
            if (runner == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            if (checker.BankId.GetValueOrDefault() != row.BankId || checker.UserId == row.MakerId || !runner.CanApprove(row, checker))
            {
                throw new SOLRANEXNotAuthorizedException(UserModuleConstants.UserNotAuthorizes);
            }
            if (!ApprovalPipelineDBHelper.UpdateApprovalPipelineStatus(row.Id, (int)PipelineStatus.Submitted, status))
            {
                throw new SOLRANEXBusinessException(NotPending);
            }
            if (status == (int)PipelineStatus.Approved)
            {
                var result = runner.Run(row, checker, sessionId, isBackgroundTask);
                if (result.Success != SuccessEnum.Success || result.IsSubmittedForApproval)
                {
                    // the request did not take effect: the row waits again
                    ApprovalPipelineDBHelper.UpdateApprovalPipelineStatus(row.Id, status, (int)PipelineStatus.Submitted);
                    throw new SOLRANEXBusinessException(result.Errors != null && result.Errors.Any() ? string.Join(" ", result.Errors) : MwServerConstants.InvalidRequest);
                }
            }
            row.Status = status;
        }
    }
}
