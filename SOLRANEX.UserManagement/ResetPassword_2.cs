/*
 * Resets a user's password to one the caller supplies and sends the new credentials to the user.
 * ValidateRequest rejects a new password that differs from its confirmation. FillPipelineData
 * turns on auditing and loads the profile to choose the audit bank and the approval permission,
 * and FillCurrentDataForAudit records only the user id. Execute loads the profile again, takes a
 * reset token, refuses a password found in the history and sends the notification. Only after that
 * does it change the password, write the history row and set ForceChangePassword on the profile.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.UserMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;
using System;
using System.Linq;
using System.Web.Security;
using WebMatrix.WebData;


namespace SOLRANEX.UserManagement
{
    public class ResetPassword<T,R> : TransformOperationBase<T,R> where T : ResetPasswordReq, new() where R : ResetPasswordRes, new()
    {
        protected override void ValidateRequest(T requestParameter)
        {
            // Compared with != on strings, so the check is ordinal and case-sensitive, and two
            // nulls count as matching.
            if (requestParameter.NewPassword != requestParameter.ConfirmPassword) 
            {
                throw new SOLRANEXBusinessException(BusinessExceptionConstants.PasswordNotMatched);
            }
        }

        /// <summary>
        /// Set by FillPipelineData and only read there; Execute does its own profile lookup.
        /// </summary>
        UserProfile User { get; set; }

        public override void FillPipelineData(T requestParameter)
        {
            IsAllowPipeline = false;
            IsAllowAudit = true;
            PipelineOperation = PipelineOperations.UserProfile;
            PipelineAction = PipelineActions.UserProfilePasswordChanged;
            PipelineMagicField = requestParameter.UserId.ToString();
            PermisionForApproved = PipelineOperations.UserProfile;
            // With IsAllowAudit set just above, this branch always runs, and the profile lookup
            // supplies the bank id recorded with the audit.
            if (IsAllowPipeline || IsAllowAudit)
            {
                User = DBHelper.UserProfileDBHelper.GetUserProfile(requestParameter.UserId);
                if (User != null)
                {
                    BankIdForAudit = User.BankId;
                    // Merchant-level users get PipelineOperations.None as the approval permission
                    // instead of UserProfile.
                    if (Utilities.CheckUserLevel.IsMerchantLevel(User.UserType))
                    {
                        PermisionForApproved = PipelineOperations.None;
                    }
                }
            }
        }

        public override void FillCurrentDataForAudit(T request)
        {
            // Only UserId is copied, so neither password field reaches the audit snapshot. The
            // cast through object succeeds only when T is exactly ResetPasswordReq.
            var resetPasswordReq = new ResetPasswordReq
            {
                UserId = request.UserId
            };
            CurrentDataForAudit = (T)(object)resetPasswordReq;
        }
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var user = DBHelper.UserProfileDBHelper.GetUserProfile(requestParameter.UserId);
            string generatedUserCode = string.Empty;
            if (user != null)
            {
                // A user without an email is refused before any reset token is generated, so
                // nothing has been changed yet.
                if (string.IsNullOrWhiteSpace(user.Email))
                {
                    throw new SOLRANEXBusinessException(BusinessExceptionConstants.UserHasNoEmail);
                }
                // The token from WebSecurity is handed back to WebSecurity.ResetPassword below to
                // set the new password.
                generatedUserCode = WebSecurity.GeneratePasswordResetToken(user.UserName);
            }
            else
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }

            // An empty token skips the history check, the notification and the password change,
            // and the method still reports Success.
            if (!string.IsNullOrEmpty(generatedUserCode))
            {
                // A profile without a bank uses 0 for the bank lookup, the configuration cache and
                // the notification.
                long bankId = user.BankId ?? 0;
                string bankName = string.Empty;
                string roleName = string.Empty;
                var bank = BankDBHelper.GetBank(bankId);
                if (bank != null && !string.IsNullOrWhiteSpace(bank.Name))
                {
                    bankName = bank.Name;
                }
                // Only the first role returned is passed on; a user with no role leaves roleName
                // empty.
                string[] getRolesForUser = Roles.GetRolesForUser(user.UserName);
                if (getRolesForUser != null && getRolesForUser.Length > 0)
                {
                    roleName = Roles.GetRolesForUser(user.UserName)[0];
                }
                // The new password is hashed with SHA-256 the same way as the history row written
                // below, so an earlier password is matched by its hash.
                if (MemebrshipManager.IsNewPasswordExistInPasswordsHistory(MemebrshipManager.GenerateHashedSHA256(requestParameter.NewPassword), user.UserId))
                {
                    throw new SOLRANEXBusinessException(BusinessExceptionConstants.PasswordAlreadyUsedBefore);
                }
                var bankConfiguration = CacheManager.Instance.GetBankConfiguration(bankId);
                Common.Message.BankNotificationManagement.BankNotificationModel bankNotification = null;
                // The bank-notification model is built only when the bank's configuration has a
                // positive HostRefIdForNotification; otherwise null is passed on.
                if (bankConfiguration != null && bankConfiguration.HostRefIdForNotification > 0)
                {
                    Merchant merchant = null;
                    Terminal terminal = null;
                    // A user tied to a merchant gets that merchant and its default terminal.
                    // Otherwise a terminal user gets its terminal and the first merchant allowed
                    // on it. With neither, both stay null and the model's merchant and terminal
                    // fields are null.
                    if (user.MerchantRefId != null)
                    {
                        merchant = MerchantDBHelper.GetMerchant(user.MerchantRefId ?? 0 , false);
                        if (merchant != null)
                        {
                            terminal = TerminalDBHelper.GetOneDefaultTerminalByMerchantRefId(merchant.MerchantRefId);
                        }
                    }
                    else if (user.TerminalNodeId != null)
                    {
                        terminal = TerminalDBHelper.GetTerminal(user.TerminalNodeId ?? 0);
                        if (terminal != null)
                        {
                            merchant = MerchantDBHelper.GetTerminalAllowedMerchants(terminal.NodeId).FirstOrDefault();
                        }
                    }
                    bankNotification = new Common.Message.BankNotificationManagement.BankNotificationModel
                    {
                        MerchantId = merchant?.MerchantId.ToString("0"),
                        Action = BankNotificationManagementConstants.ResetPassword,
                        MerchantName = merchant?.MerchantName,
                        TerminalId = terminal?.TerminalId.ToString("0"),
                        MerchantRefId = merchant?.MerchantRefId.ToString(),
                        TerminalNodeId = terminal?.NodeId.ToString(),
                        UserName = user.UserName,
                        Password = requestParameter.NewPassword
                    };
                }

                bool successSendMail, successSendSMS;
                // Sending comes before the password change: a false return throws
                // ErrorSendingPassword and leaves the old password in place. The request's
                // notification method overrides the user's stored one when it is given.
                if (!CheckSendNotificationWithUserUpdates(
                    bankName, //BankName,
                    roleName, //RoleName,
                    user.FullName, //ToFullName,
                    user.UserName, //ToUserName,
                    requestParameter.NewPassword, //ToPassword,
                    user.Email, //ToEmail,
                    user.Phone, //ToPhoneNumber,
                    bankId, //BankId,
                    out successSendMail,
                    out successSendSMS,
                    false, //isSaveChanges,
                    requestParameter.NotificationMethod ?? user.NotificationMethod,
                    null,
                     bankNotification
                     ))
                {
                    throw new SOLRANEXBusinessException(BusinessExceptionConstants.ErrorSendingPassword);
                }

                // The token generated above is consumed here; the history row and
                // ForceChangePassword are saved only after it.
                WebSecurity.ResetPassword(generatedUserCode, requestParameter.NewPassword);
                UserPasswordHistoryDBHelper.SaveUserProfile(new UserPasswordHistory() { ChangeDate = DateTime.Now, UserId = user.UserId, UserPassword = MemebrshipManager.GenerateHashedSHA256(requestParameter.NewPassword) });
                user.ForceChangePassword = true;
                UserProfileDBHelper.SaveUserProfile(user);

                // Reports which channels the notification actually went through, as filled in by
                // the out parameters.
                responseParameter.IsSendSMS = successSendSMS;
                responseParameter.IsSendEmail = successSendMail;
            }
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
