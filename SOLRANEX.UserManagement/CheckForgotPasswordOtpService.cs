/*
 * Checks a forgot-password OTP and, if it matches and is still fresh, resets the user's password
 * to a random six-digit PIN. ValidateRequest loads the profile by user name and sets
 * isRequestValid. BeforeExecute turns a missing profile, an inactive status, an unknown code or an
 * old one into exceptions, and keeps the matching trial record in ForgetPasswordTrial. Execute
 * then runs ResetPassword with the new PIN. Callers need no login, as AllowAnonymous is true.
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
using System.Security.Cryptography;

namespace SOLRANEX.UserManagement
{
    public class CheckForgotPasswordOtpService : CheckForgotPasswordOtpService<CheckForgotPasswordOtpReq, CheckForgotPasswordOtpRes>
    {
    }
    /// <summary>
    /// Check is forgot password OTP belonging to the provided user name is correct or no and if no return message with invalid OTP.
    /// </summary>
    public class CheckForgotPasswordOtpService<T, R> : TransformOperationBase<T, R>
        where T : CheckForgotPasswordOtpReq, new()
        where R : CheckForgotPasswordOtpRes, new()
    {
        public UserProfile UserProfile { get; set; }
        #region members
        /// <summary>
        /// Set only in ValidateRequest, once a profile is found; BeforeExecute reads it to reject
        /// unknown user names.
        /// </summary>
        protected bool isRequestValid = false;
        #endregion

        #region enforcements
        public override bool AllowAnonymous
        {
            get { return true; }
        }
        #endregion properties for constructor
        public ForgetPasswordTrialsAccounts ForgetPasswordTrial { get; set; }

        protected override void ValidateRequest(T requestParameter)
        {
            if (requestParameter == null)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
            if (string.IsNullOrWhiteSpace(requestParameter.UserName) || string.IsNullOrWhiteSpace(requestParameter.OtpCode.ToString()))
            {
                throw new SOLRANEXSystemException(UserModuleConstants.SetVerificationCode);
            }

            // An unknown user name does not throw here; it leaves isRequestValid false so that
            // BeforeExecute reports it.
            UserProfile = UserProfileDBHelper.GetUserProfileByUserName(requestParameter.UserName);
            if (UserProfile != null)
            {
                isRequestValid = true;
            }
        }

        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            if (!isRequestValid)
            {
                throw new SOLRANEXSystemException(UserModuleConstants.InvalidUserNameOrEmailOrMobileWhenForgotPassword);
            }
            // Statuses are checked before the OTP, so a pending, blocked, expired or dormant user
            // gets that status message even with a correct code.
            if (UserProfile.Status == (int)Common.Constants.UserStatuses.Pending)
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.UserNotActive);
            }
            else if (UserProfile.Status == (int)Common.Constants.UserStatuses.Blocked)
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.BlockedAccount);
            }
            else if (UserProfile.Status == (int)Common.Constants.UserStatuses.Expired)
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.ExpiredAccount);
            }
            else if (UserProfile.Status == (int)Common.Constants.UserStatuses.Dormant)
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.DormantAccount);
            }

            string VerificationCode = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.VerificationCodeExpiryTime);
            // Finds the trial record matching both user name and code; null means the code is
            // wrong for this user.
            ForgetPasswordTrial = ForgetPasswordTrialsDBHelper.CheckForgetPasswordOtp(UserProfile.UserName, requestParameter.OtpCode);
            if (ForgetPasswordTrial == null)
            {
                throw new SOLRANEXSystemException(UserModuleConstants.VerifyCode);
            }
            else
            {
                // The expiry setting is read as hours:minutes, e.g. "1:30" gives 1 * 60 + 30 = 90;
                // a value without a colon makes parts[1] throw.
                string[] parts = VerificationCode.Split(':');
                string hours = parts[0];
                string minutes = parts[1];
                int iMinutes = int.Parse(hours) * 60 + int.Parse(minutes);
                if (ForgetPasswordTrial.DateTimeCreated.AddSeconds(iMinutes) < DateTime.Now)
                {
                    throw new SOLRANEXSystemException(UserModuleConstants.ExpiredAccount);
                }
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            try
            {
                if (ForgetPasswordTrial != null)
                {
                    // The new password is a fresh PIN from GeneratePin, passed as both NewPassword
                    // and ConfirmPassword.
                    string newPassword = GeneratePin();
                    var resetPasswordReq = new ResetPasswordReq
                    {
                        UserId = UserProfile.UserId,
                        NewPassword = newPassword,
                        ConfirmPassword = newPassword
                    };
                    // AllowAnonymous is set on the nested ResetPassword to match this operation,
                    // which also runs without a login.
                    var req = new ResetPassword
                    {
                        AllowAnonymous = true
                    };
                    var resetPasswordRes = req.ExecuteOperation(resetPasswordReq);
                    // Success is reported only when the reset response says an email or SMS went
                    // out; otherwise the message is "Failed".
                    if (resetPasswordRes.IsSendEmail || resetPasswordRes.IsSendSMS)
                    {
                        responseParameter.OpertionSuccess = true;
                        responseParameter.Message = "Done";
                    }
                    else
                    {
                        responseParameter.OpertionSuccess = false;
                        responseParameter.Message = "Failed";
                    }
                }
                else
                {
                    responseParameter.OpertionSuccess = false;
                    responseParameter.Message = "Failed";
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one from ResetPassword, is rethrown as a
                // SOLRANEXBusinessException that keeps only the message.
                throw new SOLRANEXBusinessException(ex.Message);
            }
        }

        /// <summary>
        /// Builds a six-digit PIN whose first digit is drawn from 1 up, so it never starts with
        /// zero, and whose digits all differ: each later digit is redrawn until it matches none
        /// already placed. Slots start at -1 so unfilled places never match a digit.
        /// </summary>
        private string GeneratePin()
        {
            int password_length = 6;

            int[] alreadyAssignedPlaces = new int[password_length];
            for (int P = 0; P < password_length; P++)
            {
                alreadyAssignedPlaces[P] = -1;
            }
            for (int P = 0; P < password_length; P++)
            {
                if (P == 0)
                {
                    alreadyAssignedPlaces[P] = NextSecureNumber(1, 9);
                }
                else
                {
                    bool IsAssigned = true;
                    while (IsAssigned)
                    {
                        int temp = NextSecureNumber(0, 9);
                        bool IsAlreadyAssigned = alreadyAssignedPlaces.Any(N => N.ToString() == temp.ToString());
                        if (!IsAlreadyAssigned)
                        {
                            alreadyAssignedPlaces[P] = temp;
                            IsAssigned = false;
                        }
                    }
                }
            }
            return string.Join("", alreadyAssignedPlaces.ToArray().Select(p => p.ToString()));
        }

        /// <summary>
        /// Returns a value from minValue up to but not including maxValue using a cryptographic
        /// generator. Draws at or above limit, the largest multiple of range that fits in a uint,
        /// are discarded so the modulo step favours no value. Equal bounds would make range zero
        /// and the modulo throw.
        /// </summary>
        private static int NextSecureNumber(int minValue, int maxValue)
        {
            uint range = (uint)(maxValue - minValue);
            uint limit = uint.MaxValue - (uint.MaxValue % range);
            byte[] buffer = new byte[4];
            uint value;
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                do
                {
                    rng.GetBytes(buffer);
                    value = BitConverter.ToUInt32(buffer, 0);
                }
                while (value >= limit);
            }
            return (int)(minValue + value % range);
        }
    }
}
