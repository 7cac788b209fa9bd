/*
 * Sets a user's status through UserProfileDBHelper.AcivateUser as an audited operation that skips
 * the approval pipeline. FillPipelineData loads the user's profile once into User.
 * FillCurrentDataForAudit then reuses that profile to record the status before the change, so
 * FillPipelineData has to run first. Merchant-level users need no approval permission.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.UserMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;

namespace SOLRANEX.UserManagement
{
    public class ActivateUser : ActivateUser<ActivateUserReq, ActivateUserRes>
    {
    }

    public class ActivateUser<T, R> : TransformOperationBase<T, R>
       where T : ActivateUserReq, new()
       where R : ActivateUserRes, new()
    {
        private UserProfile User { get; set; }

        public override void FillPipelineData(T requestParameter)
        {
            IsAllowPipeline = false;
            IsAllowAudit = true;
            PipelineOperation = PipelineOperations.CrUpd;
            PipelineAction = PipelineActions.Enable;
            PipelineMagicField = requestParameter.UserId.ToString();

            PermisionForApproved = PipelineOperations.CrUpd;

            // Always true here, since IsAllowAudit was just set; the profile is loaded so audit
            // gets the bank id and the prior status.
            if (IsAllowPipeline || IsAllowAudit)
            {
                User = UserProfileDBHelper.GetUserProfile(requestParameter.UserId);
                if (User != null)
                {
                    BankIdForAudit = User.BankId;
                    if (CheckUserLevel.IsMerchantLevel(User.UserType))
                    {
                        PermisionForApproved = PipelineOperations.NONE;
                    }
                }
            }
        }

        public override void FillCurrentDataForAudit(T request)
        {
            var current = new ActivateUserReq
            {
                UserId = request.UserId
            };
            if (User != null)
            {
                current.Status = User.Status;
            }
            // The cast works when T is exactly ActivateUserReq, as in the non-generic
            // ActivateUser.
            CurrentDataForAudit = (T)(object)current;
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The response carries the id returned by the DB helper, not the one sent in the
            // request.
            responseParameter.UserId = UserProfileDBHelper.AcivateUser(requestParameter.UserId, requestParameter.Status);
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }

    }
}
