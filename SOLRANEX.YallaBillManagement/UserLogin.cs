/*
 * Runs the YallaBill merchant-user login in the base operation's stages, sharing state through the
 * userProfile and OtpVerificationMethod fields. ValidateRequest requires a name and password and
 * loads the profile. BeforeExecute ensures a login-trial row exists and checks the password
 * through the Membership provider. On a wrong password it counts the failure, may mark the account
 * Blocked, Expired or Dormant, and then throws. After a correct password it applies the captcha
 * and misuse limits and records the attempt. Execute accepts only merchant-type users with an
 * existing merchant whose status, bank and terminals are active, and it decides whether an OTP is
 * needed. AfterExecute generates the four-digit OTP, sends it by SMS and/or email unless
 * simulation is on, stores it with an expiry, and returns the profile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Web.Security;
using Framework.Core;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Framework.Manager;
using Framework.Definitions;
using WebMatrix.WebData;
using Framework.Definitions.YallaBill;
using Common.Message.YallaBillMessages;
using Common.Message.BankNotificationManagement;
using SOLRANEX.DBHelper;
using Common.Message;

namespace SOLRANEX.YallaBillManagement
{
    /// <summary>
    /// Closes the generic UserLogin over the YallaBill UserLoginReq and UserLoginRes message types.
    /// </summary>
    public class UserLogin : UserLogin<UserLoginReq, UserLoginRes>
    {

    }

    public class UserLogin<T, R> : YallaBillOperationBase<T, R>
        where T : UserLoginReq, new()
        where R : UserLoginRes, new()
    {
        /// <summary>
        /// Stays empty when the configured method is "none"; otherwise Execute sets it to the
        /// lower-cased method or "sms". AfterExecute reads it to choose the channels.
        /// </summary>
        public string OtpVerificationMethod = string.Empty;
        #region Override Properties

        public override bool AllowAnonymous
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Loaded in ValidateRequest and possibly null. BeforeExecute throws if it is null, so the
        /// later stages work with a loaded profile.
        /// </summary>
        public UserProfile userProfile { get; set; }
        #endregion

        #region Override Methods

        /// <summary>
        /// Only null or empty values are rejected here; a whitespace password still reaches the
        /// Membership check.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            if (string.IsNullOrEmpty(requestParameter.UserName) || string.IsNullOrEmpty(requestParameter.Password))
                throw new SOLRANEXSystemException(BusinessExceptionConstants.SetUserNameAndPassword);

            userProfile = UserProfileDBHelper.GetUserProfileByUserName(requestParameter.UserName);
        }

        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            // The membership id is looked up before existence is confirmed; it is used only after
            // the check below passes.
            int userId = WebSecurity.GetUserId(requestParameter.UserName);

            // Both the membership account and the application profile must exist. Otherwise the
            // caller gets the same invalid-credentials error as for a wrong password, so it cannot
            // tell which part was wrong.
            if (WebSecurity.UserExists(requestParameter.UserName) && userProfile != null)
            {
                //Save the first time that the user logins to the OTP system to log the login trials and support the block account feature
                if (!LoginTrialsDBHelper.CheckLoginTrialExists(userId))
                {
                    // Creates the per-user trial row starting at 0. AddLoginTrial and Execute
                    // expect this row to exist.
                    LoginTrialsDBHelper.SaveLoginTrial(new LoginTrial()
                    {
                        UserId = userId,
                        LastLoginDate = DateTime.Now,
                        TrialCount = 0
                    });
                }
            }
            else
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.InvalidUserNameOrPasswordWhenLogin);
            }

            //Check if the user name and password are valid
            if (!ValidateUser(requestParameter.UserName, requestParameter.Password))
            {
                // The dormancy threshold in days, read up front because it is used only on the
                // failed-password path below.
                int UserNotLoginForPastDays = Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UsersNotLoginForPastDays));
                // Returns the trial row after it has been incremented or reset within the time
                // window. For non-active users the count is returned unchanged.
                int trialCount = AddLoginTrial(userId).TrialCount;

                // With a configured limit of 3, the third failure inside the window gives a count
                // of 3, and the account is saved as Blocked before the error is thrown.
                if (trialCount >= Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.LoginTrialsNumber)))
                {
                    userProfile.Status = (int)UserStatus.Blocked;
                    UserProfileDBHelper.SaveUserProfile(userProfile);
                    responseParameter.Profile = null;
                    throw new SOLRANEXBusinessException(UserModuleConstants.BlockedAccount);
                }

                // An expiration date in the past saves the status as Expired, but the request
                // still ends with the invalid-credentials error below.
                if (userProfile.ExpirationDate != null)
                {
                    if (userProfile.ExpirationDate < DateTime.Now)
                    {
                        userProfile.Status = (int)UserStatus.Expired;
                        UserProfileDBHelper.SaveUserProfile(userProfile);
                        responseParameter.Profile = null;
                    }
                }


                if (userProfile.LastActivityDate != null)
                {
                    // With 90 configured days, a last activity 100 days ago is older than now
                    // minus 90 days, so the status is saved as Dormant.
                    if (userProfile.LastActivityDate < DateTime.Now.AddDays(-UserNotLoginForPastDays))
                    {
                        userProfile.Status = (int)UserStatus.Dormant;
                        UserProfileDBHelper.SaveUserProfile(userProfile);
                        responseParameter.Profile = null;
                    }
                }

                // Every wrong-password path ends here with the generic error. Any status changes
                // above are already saved, and Execute rejects them on later logins.
                responseParameter.Profile = null;
                throw new SOLRANEXBusinessException(UserModuleConstants.InvalidUserNameOrPasswordWhenLogin);
            }

            // Captcha and misuse checks run only after a correct password.
            bool isCaptchaEnabled = Convert.ToBoolean(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.IsCaptchaEnabled));

            //Check the login trials limit if the user is active, the captcha is enabled and the captcha is not validated
            if ((userProfile.Status == (int)UserStatus.Active) && isCaptchaEnabled && !requestParameter.IsValidCaptcha)
            {
                int minutes = Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.TimeToAllowCaptchaForTheNumberOfLoginTrials));

                int trials = Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.AllowCaptchaForNumberOfLoginTrials));

                var loginTrialsDetails = LoginTrialsDetailsDBHelper.GetLoginTrialDetailsByUserLoginTrialForLastMinutes(userId, minutes);

                // For example, with 3 trials and 10 minutes configured, three recorded attempts in
                // the last 10 minutes and no valid captcha make the request fail. Attempts are
                // recorded only after a correct password, so this counts successful-password
                // attempts.
                if (loginTrialsDetails != null && loginTrialsDetails.Any() && loginTrialsDetails.Count >= trials)
                    throw new SOLRANEXBusinessException(UserModuleConstants.UserReachedLoginLimit);
            }

            bool IsMisuseEnabled = Convert.ToBoolean(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.MisuseEnabled));

            if (IsMisuseEnabled)
            {
                // Misuse also counts recorded successful-password attempts, but blocks the account
                // rather than asking for a captcha.
                int trials = Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.BlockUserForMaxNumberOfSuccessLoginTrials));

                int minutes = Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.TimeToBlockUserForMaxNumberOfSuccessLoginTrials));

                var loginTrialsDetails = LoginTrialsDetailsDBHelper.GetLoginTrialDetailsByUserLoginTrialForLastMinutes(userId, minutes);

                if (loginTrialsDetails != null && loginTrialsDetails.Any() && loginTrialsDetails.Count >= trials)
                {
                    userProfile.Status = (int)UserStatus.Blocked;
                    UserProfileDBHelper.SaveUserProfile(userProfile);
                    // The blocking attempt is itself recorded, with a note, before the exception
                    // stops the login.
                    AddLoginTrialDetails(userId, requestParameter.RequestIp, UserModuleConstants.BlockedAccountForMissUse);
                    throw new SOLRANEXBusinessException(UserModuleConstants.BlockedAccountForMissUse);
                }
            }

            // Records this attempt so that it counts toward the captcha and misuse windows of
            // later logins.
            AddLoginTrialDetails(userId, requestParameter.RequestIp);
        }

        /// <summary>
        /// Runs the authorization checks in order: user type, then status, then bank and terminal
        /// activity. The first failure clears the profile and throws.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            if (userProfile != null)
            {

                // Only Merchant, AggregatorMerchantAdmin and AggregatorAccountAdmin users may log
                // in here, and their merchant record must exist. Every other user type is
                // rejected.
                if (userProfile.UserType == SystemUserType.Merchant.ToString() ||
                    userProfile.UserType == SystemUserType.AggregatorMerchantAdmin.ToString() ||
                    userProfile.UserType == SystemUserType.AggregatorAccountAdmin.ToString())
                {
                    if (MerchantDBHelper.GetMerchant(userProfile.MerchantRefId.GetValueOrDefault(), false) == null)
                    {
                        responseParameter.Profile = null;
                        throw new SOLRANEXBusinessException(UserModuleConstants.UserNotAuthorizes);
                    }
                }
                else
                {
                    responseParameter.Profile = null;
                    throw new SOLRANEXBusinessException(UserModuleConstants.UserNotAuthorizes);
                }

                // These statuses may have been saved by earlier failed logins in BeforeExecute,
                // and here they stop an otherwise valid login.
                if (userProfile.Status == (int)UserStatus.Inactive)
                {
                    responseParameter.Profile = null;
                    throw new SOLRANEXBusinessException(UserModuleConstants.UserNotActive);
                }

                if (userProfile.Status == (int)UserStatus.Blocked)
                {
                    responseParameter.Profile = null;
                    throw new SOLRANEXBusinessException(UserModuleConstants.BlockedAccount);
                }
                if (userProfile.Status == (int)UserStatus.Expired)
                {
                    responseParameter.Profile = null;
                    throw new SOLRANEXBusinessException(UserModuleConstants.ExpiredAccount);
                }

                if (userProfile.Status == (int)UserStatus.Dormant)
                {
                    responseParameter.Profile = null;
                    throw new SOLRANEXBusinessException(UserModuleConstants.DormantAccount);
                }

                string outMessage = string.Empty;
                // outMessage carries the specific reason (inactive bank, terminals or cashier
                // terminal) that becomes the exception text.
                if (!CheckBankAndUserActivity(userProfile, out outMessage))
                {
                    responseParameter.Profile = null;
                    throw new SOLRANEXBusinessException(outMessage);
                }

                //Check if user don't need OTP (configuration OTP Not Enabled)
                var otpVerificationMethod = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPVerificationMethod, userProfile.BankId.GetValueOrDefault());

                // The per-bank setting "none" (any case) turns the OTP off. An empty or missing
                // setting falls back to "sms" in the else branch.
                if (otpVerificationMethod != null && !string.IsNullOrWhiteSpace(otpVerificationMethod) && otpVerificationMethod.ToLower().Equals("none"))
                {
                    responseParameter.HaveOTP = false;
                }
                else
                {
                    OtpVerificationMethod = otpVerificationMethod != null && !string.IsNullOrWhiteSpace(otpVerificationMethod) ?
                        otpVerificationMethod.ToLower() : "sms";

                    responseParameter.HaveOTP = true;
                }
                // Stays empty when no OTP is needed, because OtpVerificationMethod is not assigned
                // on that path.
                responseParameter.VerificationMethod = OtpVerificationMethod;

                // On success the failure counter resets to 0. A user without a phone number is
                // rejected here even when no OTP is needed.
                var loginTrial = LoginTrialsDBHelper.GetLoginTrialByUserId(userProfile.UserId);
                if (loginTrial != null)
                {
                    if (string.IsNullOrWhiteSpace(userProfile.Phone))
                    {
                        responseParameter.Profile = null;
                        throw new SOLRANEXBusinessException(UserModuleConstants.NoMobile);
                    }
                    loginTrial.TrialCount = 0;
                    loginTrial.LastLoginDate = DateTime.Now;
                    LoginTrialsDBHelper.SaveLoginTrial(loginTrial);
                }
            }
        }

        /// <summary>
        /// Generates, delivers and stores the OTP only when Execute set HaveOTP. It always ends by
        /// returning the profile and the configured expiry setting as a success.
        /// </summary>
        protected override void AfterExecute(T requestParameter, R responseParameter)
        {
            string otpCode;
            if (responseParameter.HaveOTP && !OtpVerificationMethod.ToLower().Equals("none"))
            {
                //Generate 4 digits number as OTP
                byte[] randomBytes = new byte[4];
                using (var generator = RandomNumberGenerator.Create())
                {
                    generator.GetBytes(randomBytes);
                }
                // The random 32-bit value is reduced with modulo 10000 and zero-padded. For
                // example, 123456789 gives 6789 and becomes "6789", while a remainder of 42
                // becomes "0042".
                int num = (int)(BitConverter.ToUInt32(randomBytes, 0) % 10000);
                otpCode = num.ToString("D4"); // 0-9999

                // The setting is parsed as an integer and then as a boolean, so "0" means real
                // delivery and any other number means simulation.
                bool isOtpSimulation = Convert.ToBoolean(Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.IsOtpSimulation)));

                //if the otp is not simulation then send the OTP code to the customer with his credential
                if (isOtpSimulation == false)
                {
                    bool messageSentSuccess = false;
                    bool emailSentSuccess = false;

                    // Merchant and terminal may be missing; the null-conditional reads leave the
                    // matching notification fields null.
                    var merchant = MerchantDBHelper.GetMerchant(Convert.ToInt32(userProfile.MerchantRefId), false);
                    var terminal = TerminalDBHelper.GetTerminal(Convert.ToInt32(userProfile.TerminalNodeId));

                    //Prepare Notification info
                    BankNotificationModel NotificationModel = new BankNotificationModel()
                    {
                        MerchantId = merchant?.MerchantId.ToString(),
                        TerminalId = terminal?.TerminalId.ToString(),
                        Action = BankNotificationManagementConstants.LoginUser,
                        MerchantName = merchant?.MerchantName,
                        MerchantRefId = merchant?.MerchantRefId.ToString(),
                        TerminalNodeId = terminal?.NodeId.ToString(),
                    };

                    // Because && binds tighter than ||, SMSandBiometric and SMSandTouchID users
                    // always get the SMS. SMSandEmail users get it only when the method is "sms"
                    // or "both".
                    if (userProfile.NotificationMethod == (int)NotificationMethod.SMSandBiometric ||
                        userProfile.NotificationMethod == (int)NotificationMethod.SMSandTouchID ||
                        userProfile.NotificationMethod == (int)NotificationMethod.SMSandEmail && (OtpVerificationMethod.ToLower().Equals("sms")
                        || OtpVerificationMethod.ToLower().Equals("both")))
                    {
                        string messageTemplate = string.Empty;

                        // A bank-specific template is used when the user has a BankId, with the
                        // global template as the fallback. The template's first placeholder
                        // receives the code.
                        messageTemplate = userProfile.BankId != null ? SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPSMSMessageTemplate, userProfile.BankId)
                            : SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPSMSMessageTemplate);

                        // A second copy of the message with the code replaced by the same number
                        // of asterisks is passed alongside. For example, "6789" becomes "****". A
                        // failed send stops the login.
                        if (!SendSms(userProfile.Phone, string.Format(messageTemplate, otpCode), string.Format(messageTemplate, new string('*', otpCode.Length)),
                            0, userProfile.BankId, NotificationModel))
                        {
                            responseParameter.Profile = null;
                            throw new SOLRANEXBusinessException(UserModuleConstants.SentMessage);
                        }

                        messageSentSuccess = true;

                    }

                    // The same precedence applies: EmailandBiometric and EmailAndTouchID always
                    // get the email, and SMSandEmail users get it only for "email" or "both".
                    if (userProfile.NotificationMethod == (int)NotificationMethod.EmailandBiometric ||
                        userProfile.NotificationMethod == (int)NotificationMethod.EmailAndTouchID ||
                        userProfile.NotificationMethod == (int)NotificationMethod.SMSandEmail && (OtpVerificationMethod.ToLower().Equals("email")
                        || OtpVerificationMethod.ToLower().Equals("both")))
                    {
                        string messageTemplate = string.Empty;
                        string messageSubject = string.Empty;

                        messageTemplate = userProfile.BankId != null ? SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPEmailMessageTemplate, userProfile.BankId)
                            : SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPEmailMessageTemplate);

                        messageSubject = userProfile.BankId != null ? SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPEmailSubject, userProfile.BankId)
                            : SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPEmailSubject);

                        // A failed email send stops the login, even if the SMS was already sent.
                        if (!SendEmail(userProfile.Email, messageSubject, string.Format(messageTemplate, otpCode), true, null, null,
                            null, null, true, NotificationModel))
                        {
                            responseParameter.Profile = null;
                            throw new SOLRANEXBusinessException(UserModuleConstants.SentEmail);
                        }

                        emailSentSuccess = true;
                    }

                    if (emailSentSuccess == false && messageSentSuccess == false)
                    {
                        responseParameter.Profile = null;
                    }
                }
                else
                {
                    // In simulation nothing is sent, and the fixed code is what gets stored for
                    // verification.
                    otpCode = "1111";
                }

                //Calculate the expiry date and supply the OTP Request
                string[] sections = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.VerificationCodeExpiryTime).Split(':');

                // The setting is split on ':' and computed as the second part plus 60 times the
                // first part. For example, "2:30" gives 30 + 120 = 150 seconds, and "0:120" gives
                // 120 seconds.
                int hoursToExpired = Convert.ToInt32(sections[0]);
                int secondsToExpired = Convert.ToInt32(sections[1]) + hoursToExpired * 60;
                // Only the time of day is kept; the calendar date is stored separately in Date.
                TimeSpan curentTimespan = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);

                LoginVerification loginVerification = new LoginVerification()
                { Message = string.Format(UserModuleConstants.OtpMessage, otpCode), Date = DateTime.Now, Time = curentTimespan };
                DateTime expiryDate = DateTime.Now.AddSeconds(secondsToExpired);
                // The expiry is stored as a time of day computed from now plus the seconds above,
                // and is saved together with the code for the user.
                loginVerification.ExpiryTime = new TimeSpan(expiryDate.Hour, expiryDate.Minute, expiryDate.Second);
                loginVerification.UserId = userProfile.UserId;
                loginVerification.VerifactionCode = otpCode;

                LoginVerificationsDBHelper.SaveLoginVerifications(loginVerification);
            }

            // The profile is returned whenever AfterExecute completes, whether or not an OTP was
            // issued.
            responseParameter.Profile = userProfile;

            // The raw configuration string is returned, not the computed expiry time.
            responseParameter.VerificationCodeExpiryTime = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.VerificationCodeExpiryTime);
            responseParameter.Success = SuccessEnum.Valid;
        }

        #region private methods

        /// <summary>
        /// Delegates the password check to the configured Membership provider.
        /// </summary>
        private bool ValidateUser(string userName, string password)
        {
            return Membership.Provider.ValidateUser(userName, password);
        }

        /// <summary>
        /// Only Active users have failures counted. A failure within the configured window adds one
        /// to the count, and a failure after the window resets the count to 1. For example, with a
        /// 30-minute window and a count of 2, a failure 10 minutes after the last one gives 3,
        /// while a failure after 45 minutes gives 1. The trial row is expected to exist from
        /// BeforeExecute.
        /// </summary>
        private LoginTrial AddLoginTrial(int userId)
        {
            var user = UserProfileDBHelper.GetUserProfile(userId, false);
            var trial = LoginTrialsDBHelper.GetLoginTrialByUserId(userId);

            //Check the last login is not vaild (Active User) so I increase the login trials
            if (user.Status == (int)UserStatus.Active)
            {
                TimeSpan span = DateTime.Now.Subtract(trial.LastLoginDate);

                if (span.TotalMinutes < Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.TimeToVaildateUser)))
                {
                    trial.TrialCount = trial.TrialCount + 1;
                    trial.LastLoginDate = DateTime.Now;
                }
                else
                {
                    trial.TrialCount = 1;
                    trial.LastLoginDate = DateTime.Now;
                }
                LoginTrialsDBHelper.SaveLoginTrial(trial);
            }

            return trial;
        }

        /// <summary>
        /// Each call adds a detail row with the current time. These rows are what the captcha and
        /// misuse windows count.
        /// </summary>
        private void AddLoginTrialDetails(int userId, string ipAddress, string notes = "")
        {
            LoginTrialsDetailsDBHelper.Save(new LoginTrialsDetails()
            {
                UserId = userId,
                DateTime = DateTime.Now,
                IpAddress = ipAddress,
                Notes = notes
            });
        }

        /// <summary>
        /// Returns false with a reason for an inactive bank, a missing merchant or inactive
        /// merchant terminals, or an inactive cashier terminal. Users with no role or with the
        /// CustomerCare role pass without checks.
        /// </summary>
        private bool CheckBankAndUserActivity(UserProfile user, out string outMessage)
        {

            var userType = UserProfileDBHelper.GetUserRole(user.UserId);
            if (!string.IsNullOrEmpty(userType))
            {
                if (userType != SystemUserType.CustomerCare.ToString())
                {
                    if (user.BankId != null)
                    {
                        // The bank is checked only when the user has a BankId.
                        var bank = BankDBHelper.GetBank(Convert.ToInt64(user.BankId));
                        if (bank.IsActive == false)
                        {
                            outMessage = UserModuleConstants.BankInActiveWhenLogin;
                            return false;
                        }
                    }

                    // Merchant-type roles need a merchant with terminals active; a missing
                    // merchant is rejected the same way.
                    if (userType == SystemUserType.Merchant.ToString() || userType == SystemUserType.AggregatorMerchantAdmin.ToString()
                        || userType == SystemUserType.AggregatorAccountAdmin.ToString())
                    {
                        var merchant = MerchantDBHelper.GetMerchant(Convert.ToInt32(user.MerchantRefId), false);

                        if (merchant == null || merchant.IsTerminalsActive == false)
                        {
                            outMessage = MerchantModuleConstants.MerchantTerminalsInActive;
                            return false;
                        }
                    }

                    // Cashiers are checked only when a terminal is assigned; any status other than
                    // Active rejects the login.
                    if (userType == SystemUserType.Cashier.ToString())
                    {
                        //Check if the Teminal is inactive
                        if (user.TerminalNodeId != null && TerminalDBHelper.GetTerminal(Convert.ToInt32(user.TerminalNodeId)).Status != (int)MerchantModuleConstants.TerminalStatus.Active)
                        {
                            outMessage = TerminalModuleConstants.TerminalsInActive;
                            return false;
                        }
                    }
                }
            }
            // Reaching here means every applicable check passed, so no message is returned.
            outMessage = string.Empty;
            return true;
        }


        #endregion

        #endregion
    }
}
