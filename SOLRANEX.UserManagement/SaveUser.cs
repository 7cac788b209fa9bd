/*
 * Creates, updates or deletes a user profile, and for approver users syncs the pipeline operations
 * they may approve. FillPipelineData picks the pipeline action from the user id and the deleted
 * flag, and ValidateRequest rejects a request with no user. Execute saves the profile and then the
 * approval access rows. Each stage appends timestamped lines to the shared serviceLogs buffer,
 * which Execute writes out through LogManager as its last step.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.UserMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using System;
using System.Data;
using System.Linq;
using System.Text;

namespace SOLRANEX.UserManagement
{
    /// <summary>
    /// Binds the generic operation to the plain SaveUserReq and SaveUserRes message types.
    /// </summary>
    public class SaveUser : SaveUser<SaveUserReq, SaveUserRes>
    {
    }
    public class SaveUser<T,R> : TransformOperationBase<T,R> where T : SaveUserReq, new() where R : SaveUserRes, new()
    {
        /// <summary>
        /// Collects progress lines across FillPipelineData, ValidateRequest and Execute. It is
        /// written only when Execute reaches its end, so a run that throws earlier leaves nothing
        /// logged.
        /// </summary>
        StringBuilder serviceLogs = new StringBuilder();

        public override void FillPipelineData(T requestParameter)
        {
            serviceLogs.AppendLine(string.Format("--- Start FillPipelineData UserName:{0} - Date {1}", requestParameter.User?.UserName, DateTime.Now));
            IsAllowPipeline = true;
            IsAllowAudit = true;
            PipelineOperation = PipelineOperations.UserProfile;
            PermisionForApproved = PipelineOperations.UserProfile;
            if (requestParameter.User != null)
            {
                BankIdForAudit = requestParameter.User.BankId;
                // A positive id with IsDeleted means delete, a positive id without it means
                // update, and any id of zero or less means insert with no magic field. For
                // example, UserId 0 with IsDeleted true still counts as an insert.
                if (requestParameter.User.UserId > 0 && requestParameter.User.IsDeleted)
                {
                    PipelineAction = PipelineActions.UserProfileDeleted;
                    PipelineMagicField = requestParameter.User.UserId.ToString();
                }
                else if (requestParameter.User.UserId > 0 && !requestParameter.User.IsDeleted)
                {
                    PipelineAction = PipelineActions.UserProfileUpdated;
                    PipelineMagicField = requestParameter.User.UserId.ToString();
                }
                else//insert
                {
                    PipelineAction = PipelineActions.UserProfileSaved;
                    PipelineMagicField = null;
                }
                // Merchant-level users need no approval permission.
                if (Utilities.CheckUserLevel.IsMerchantLevel(requestParameter.User.UserType))
                {
                    PermisionForApproved = PipelineOperations.None;
                }
            }
            serviceLogs.AppendLine(string.Format("--- End FillPipelineData UserName:{0} - Date {1}", requestParameter.User?.UserName, DateTime.Now));
        }

        protected override void ValidateRequest(T requestParameter)
        {
            serviceLogs.AppendLine(string.Format("--- Start ValidateRequest UserName:{0} - Date {1}", requestParameter.User?.UserName, DateTime.Now));
            // Execute reads User without null checks, so this test is what guards it.
            if (requestParameter.User == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
            serviceLogs.AppendLine(string.Format("--- End ValidateRequest UserName:{0} - Date {1}", requestParameter.User.UserName, DateTime.Now));
        }
        protected override void Execute(T requestParameter, R responseParameter)
        {
            serviceLogs.AppendLine(string.Format("--- Start Execute UserName:{0} - Date {1}", requestParameter.User.UserName, DateTime.Now));
            // For existing users the stored ForceChangePassword replaces whatever the request
            // sent; if no stored profile is found, the request's value is kept. New users start
            // with the flag set.
            if (requestParameter.User.UserId > 0)
            {
                serviceLogs.AppendLine(string.Format("--- Start GetUserProfile UserName:{0} - Date {1}", requestParameter.User.UserName, DateTime.Now));
                var userProfileCache = DBHelper.UserProfileDBHelper.GetUserProfile(requestParameter.User.UserId);
                serviceLogs.AppendLine(string.Format("--- End GetUserProfile UserName:{0} - Date {1}", requestParameter.User.UserName, DateTime.Now));

                if (userProfileCache != null)
                {
                    requestParameter.User.ForceChangePassword = userProfileCache.ForceChangePassword;
                }
            }
            else
            {
                requestParameter.User.ForceChangePassword = true;
            }
            serviceLogs.AppendLine(string.Format("--- Start SaveUserProfile UserName:{0} - Date {1}", requestParameter.User.UserName, DateTime.Now));
            // The returned id is used for every following step, including the login data call and
            // the approval access lookup.
            responseParameter.UserId = UserProfileDBHelper.SaveUserProfile(requestParameter.User);
            serviceLogs.AppendLine(string.Format("--- End SaveUserProfile UserName:{0} - Date {1}", requestParameter.User.UserName, DateTime.Now));
            // A deleted user also has its login data saved with null and false values under the
            // same id.
            if (requestParameter.User.IsDeleted)
            {
                UserProfileDBHelper.SaveUserProfileLoginData(responseParameter.UserId, null, false, null, false);

            }
            // Approval access is synced only for users whose UserType text equals the Approver
            // enum name.
            if (requestParameter.User.UserType == SystemUserType.Approver.ToString())
            {
                serviceLogs.AppendLine(string.Format("--- Start GetApprovalModuleAccessByUserId UserName:{0} - Date {1}", requestParameter.User.UserName, DateTime.Now));
                var oldApprovalModuleAccessList = ApprovalModuleAccessDBHelper.GetApprovalModuleAccessByUserId(responseParameter.UserId);
                serviceLogs.AppendLine(string.Format("--- End GetApprovalModuleAccessByUserId UserName:{0} - Date {1}", requestParameter.User.UserName, DateTime.Now));
                // An absent or empty requested list removes every stored access row for the user.
                if (requestParameter.ApprovalModuleAccessList == null || !requestParameter.ApprovalModuleAccessList.Any())
                {
                    serviceLogs.AppendLine(string.Format("--- Start DeleteApprovalModuleAccessByUserId UserName:{0} - Date {1}", requestParameter.User.UserName, DateTime.Now));
                    ApprovalModuleAccessDBHelper.DeleteApprovalModuleAccessByUserId(responseParameter.UserId);
                    serviceLogs.AppendLine(string.Format("--- End DeleteApprovalModuleAccessByUserId UserName:{0} - Date {1}", requestParameter.User.UserName, DateTime.Now));
                }
                else
                {
                    // Stored rows whose operation is not requested are deleted one by one, then
                    // requested operations not yet stored are inserted; operations in both lists
                    // are left alone. For example, stored {1, 2} and requested {2, 3} delete 1,
                    // add 3 and keep 2.
                    var oldApprovalModuleAccessListCopy = oldApprovalModuleAccessList.Where(s => requestParameter.ApprovalModuleAccessList.All(t => s.PipelineOperation != t)).ToList();
                    if (oldApprovalModuleAccessListCopy.Any())
                    {
                        foreach (var approvalModuleAccesss in oldApprovalModuleAccessListCopy.ToList())
                        {
                            ApprovalModuleAccessDBHelper.DeleteApprovalModuleAccessById(approvalModuleAccesss.Id);
                        }
                    }
                    var newApprovalModuleAccessList = requestParameter.ApprovalModuleAccessList.Where(
                        s => oldApprovalModuleAccessList.All(t => s != t.PipelineOperation)).ToList();
                    if (newApprovalModuleAccessList.Any())
                    {
                        foreach (var approvalModuleAccesss in newApprovalModuleAccessList)
                        {
                            ApprovalModuleAccessDBHelper.SaveApprovalModuleAccess(
                                new ApprovalModuleAccess
                                {
                                    PipelineOperation = approvalModuleAccesss,
                                    UserId = requestParameter.User.UserId
                                });
                        }
                    }
                }
            }
            responseParameter.Success = SuccessEnum.Success;
            serviceLogs.AppendLine(string.Format("--- End Execute UserName:{0} - Date {1}", requestParameter.User.UserName, DateTime.Now));

            // Flushes all lines gathered in this instance under the SaveUser name.
            LogManager.LogMessage(serviceLogs, "SaveUser");
        }
    }
}
