/*
 * Handles an anonymous login request: it checks the user name and password against the membership
 * provider and records failed and successful attempts. It moves accounts to blocked, expired or
 * dormant status, rejects users by status and by bank, merchant, terminal or branch activity, and
 * issues a four-digit one-time code by SMS and/or email, saved as a login verification. The
 * userProfile loaded in ValidateRequest is shared state that BeforeExecute, Execute, AfterExecute
 * and CheckBankAndUserActivity read. Execute sets OtpVerificationMethod and HaveOTP, and
 * AfterExecute uses them to decide whether and how to send the code.
 */
using Common.Constants;
using Common.Constants.Resources;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.BankNotificationManagement;
using Common.Message.UserMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Web.Security;
using WebMatrix.WebData;

namespace SOLRANEX.UserManagement
{
    /// <summary>
    /// Binds the generic login operation to the base request and response types, so callers can use
    /// it without type arguments.
    /// </summary>
    public class UserLogin : UserLogin<UserLoginReq, UserLoginRes>
    {
    }

    /// <summary>
    /// The constraints let subclasses pass derived request and response types while every member
    /// here works only through the UserLoginReq and UserLoginRes members.
    /// </summary>
    public class UserLogin<T, R> : TransformOperationBase<T, R>
                                        where T : UserLoginReq, new()
                                        where R : UserLoginRes, new()
    {
        #region Fields

        /// <summary>
        /// Chosen in Execute and read in AfterExecute to pick the SMS and email channels. It stays
        /// empty when the notification method matches no known value, and when the configured
        /// method is "none".
        /// </summary>
        public string OtpVerificationMethod = string.Empty;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Returns true, so the operation does not require an existing login; it is the step that
        /// establishes one.
        /// </summary>
        public override bool AllowAnonymous
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns true, which takes this operation out of the base class's maintenance-mode check.
        /// </summary>
        protected override bool IgnoreCheckMaintenanceMode
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Loaded by user name in ValidateRequest and null when no profile matches; the later steps
        /// read and modify this same instance and save it back.
        /// </summary>
        public UserProfile userProfile { get; set; }

        #endregion Properties

        #region BusinessMethods

        /// <summary>
        /// Rejects a missing or empty user name or password with a system exception before any
        /// database lookup; only after that is the profile loaded for the later steps.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            if (string.IsNullOrEmpty(requestParameter.UserName) || string.IsNullOrEmpty(requestParameter.Password))
                throw new SOLRANEXSystemException(BusinessExceptionConstants.SetUserNameAndPassword);
            userProfile = UserProfileDBHelper.GetUserProfileByUserName(requestParameter.UserName);
        }

        /// <summary>
        /// Runs the credential check and the attempt-tracking rules; on success it records an
        /// attempt-detail row, and every rejection is raised as a business exception.
        /// </summary>
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            int loginUserId = WebSecurity.GetUserId(requestParameter.UserName);
            // An unknown membership account and a missing profile both give the same message as a
            // wrong password. A first-time user gets a trial row with count 0, so AddLoginTrial
            // can later read its LastLoginDate.
            if (WebSecurity.UserExists(requestParameter.UserName) && userProfile != null)
            {
                if (!LoginTrialsDBHelper.CheckLoginTrialExists(loginUserId))
                {
                    LoginTrial loginTrial = new LoginTrial()
                    {
                        UserId = loginUserId,
                        LastLoginDate = DateTime.Now,
                        TrialCount = 0
                    };
                    LoginTrialsDBHelper.SaveLoginTrial(loginTrial);
                }
            }
            else
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.InvalidUserNameOrPasswordWhenLogin);
            }

            // Wrong password: the failure is counted and the account status may be changed. This
            // branch always ends with the generic invalid-credentials exception, so a status
            // change here only shows up in the message of a later login.
            if (!ValidateUser(requestParameter.UserName, requestParameter.Password))
            {


                int UsersNotLoginForPastDays = Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UsersNotLoginForPastDays));
                int FirstTimeLoginDormantDuration = Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.FirstTimeLoginDormantDuration));

                // AddLoginTrial only increments the count for Active users. For other statuses it
                // returns the stored row unchanged, which can still meet the block threshold if
                // the count is already high enough.
                var Trial = AddLoginTrial(loginUserId);
                // With LoginTrialsNumber 3, the third failure counted within the window brings
                // TrialCount to 3, so the account is saved as Blocked and the blocked-account
                // message is raised instead of the generic one.
                if (Trial.TrialCount >= Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.LoginTrialsNumber)))
                {
                    userProfile.Status = (int)UserStatus.Blocked;
                    UserProfileDBHelper.SaveUserProfile(userProfile);
                    responseParameter.Profile = null;
                    throw new SOLRANEXBusinessException(UserModuleConstants.BlockedAccount);
                }

                // A past expiration date marks the account Expired and saves it, but there is no
                // throw here; control falls through to the dormancy checks and then to the generic
                // exception.
                if (userProfile.ExpirationDate != null && userProfile.ExpirationDate < DateTime.Now)
                {
                    userProfile.Status = (int)UserStatus.Expired;
                    UserProfileDBHelper.SaveUserProfile(userProfile);
                    responseParameter.Profile = null;
                }
                // A user with no recorded activity is judged by the membership creation date. With
                // FirstTimeLoginDormantDuration 30, an account created 40 days ago becomes
                // Dormant; if no membership row is found, nothing changes.
                if (userProfile.LastActivityDate == null)
                {
                    Common.DbPropertyLayer.WebPagesMembership webPagesMembership = webpages_MembershipDBHelper.Getwebpages_Membership(loginUserId);

                    if((webPagesMembership != null) && (webPagesMembership.CreateDate < DateTime.Now.AddDays(-FirstTimeLoginDormantDuration)))
                    {
                        userProfile.Status = (int)UserStatus.Dormant;
                        UserProfileDBHelper.SaveUserProfile(userProfile);
                        responseParameter.Profile = null;
                    }
                }
                else if (userProfile.LastActivityDate != null && userProfile.LastActivityDate < DateTime.Now.AddDays(-UsersNotLoginForPastDays))
                {
                    userProfile.Status = (int)UserStatus.Dormant;
                    UserProfileDBHelper.SaveUserProfile(userProfile);
                    responseParameter.Profile = null;
                }
                responseParameter.Profile = null;
                throw new SOLRANEXBusinessException(UserModuleConstants.InvalidUserNameOrPasswordWhenLogin);
            }
            // The captcha limit applies only to Active users and only when the request reports
            // that the captcha was not valid.
            bool isCaptchaEnabled = Convert.ToBoolean(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.IsCaptchaEnabled));
            if (userProfile.Status == (int)UserStatus.Active && isCaptchaEnabled)
            {
                if (!requestParameter.IsValidCaptcha)
                {
                    int timeToAllowCaptchaForTheNumberOfLoginTrials = Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.TimeToAllowCaptchaForTheNumberOfLoginTrials));
                    int allowCaptchaForNumberOfLoginTrials = Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.AllowCaptchaForNumberOfLoginTrials));
                    // Uses the trial-detail rows the helper returns for this user and the
                    // configured time value. With AllowCaptchaForNumberOfLoginTrials 5 and five
                    // rows returned, the login is rejected with the login-limit message.
                    var loginTrialsDetailsList = LoginTrialsDetailsDBHelper.GetLoginTrialDetailsByUserLoginTrialForLastMinutes(loginUserId, timeToAllowCaptchaForTheNumberOfLoginTrials);
                    if (loginTrialsDetailsList != null && loginTrialsDetailsList.Any())
                    {
                        if (loginTrialsDetailsList.Count >= allowCaptchaForNumberOfLoginTrials)
                        {
                            throw new SOLRANEXBusinessException(UserModuleConstants.UserReachedLoginLimit);
                        }
                    }
                }
            }
            // Misuse detection counts the attempt-detail rows the helper returns for the
            // configured time value. These rows are written only after a correct password, so the
            // check limits repeated successful logins.
            bool isMisuseEnabled = Convert.ToBoolean(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.MisuseEnabled));
            if (isMisuseEnabled)
            {
                int trialCount = Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.BlockUserForMaxNumberOfSuccessLoginTrials));
                int inTime = Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.TimeToBlockUserForMaxNumberOfSuccessLoginTrials));

                var loginTrialsDetailsList = LoginTrialsDetailsDBHelper.GetLoginTrialDetailsByUserLoginTrialForLastMinutes(loginUserId, inTime);
                if (loginTrialsDetailsList != null && loginTrialsDetailsList.Any())
                {
                    // Reaching the limit blocks and saves the account and records a detail row
                    // with the misuse note before throwing. That row also counts toward later
                    // captcha and misuse checks.
                    if (loginTrialsDetailsList.Count >= trialCount)
                    {
                        userProfile.Status = (int)UserStatus.Blocked;
                        UserProfileDBHelper.SaveUserProfile(userProfile);
                        AddLoginTrialDetails(loginUserId, requestParameter.RequestIp, UserModuleConstants.BlockedAccountForMissUse);
                        throw new SOLRANEXBusinessException(UserModuleConstants.BlockedAccountForMissUse);
                    }
                }
            }
            // Reached only after the password and both limit checks pass; this row records the
            // request IP and feeds the captcha and misuse counts of later logins.
            AddLoginTrialDetails(loginUserId, requestParameter.RequestIp);
        }

        /// <summary>
        /// Runs after BeforeExecute has accepted the password. It rejects the user by environment,
        /// status or related-entity activity, then decides whether a one-time code is needed and
        /// over which channel.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            if (userProfile != null)
            {
                // Terminal users whose terminal is a demo terminal are refused with the generic
                // invalid-credentials message, but only when the configured environment name
                // equals the Demo value.
                if (userProfile.UserType == "Terminal")
                {
                    if (userProfile.TerminalNodeId.HasValue)
                    {
                        var terminal = TerminalDBHelper.GetTerminal(userProfile.TerminalNodeId.Value);

                        if (terminal != null)
                        {
                            if (terminal.TerminalTypeId == (int)Common.Constants.TerminalType.DemoTerminal &&
                                Common.Constants.Resources.SOLRANEX_App_GlobalResources.EnvironmentName == (EnvironmentName.Demo.ToString()))
                            {
                                throw new SOLRANEXBusinessException(UserModuleConstants.InvalidUserNameOrPasswordWhenLogin);
                            }
                        }
                    }
                }

                // Status checks run in order New, Blocked, Expired, Dormant, each clearing the
                // response profile and throwing its own message; any other status, such as Active,
                // continues.
                if (userProfile.Status == (int)UserStatus.New)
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
                // CheckBankAndUserActivity returns the message to raise through its out parameter
                // when the bank, merchant, terminal or branch behind the user is not active.
                if (!CheckBankAndUserActivity(userProfile, out outMessage))
                {
                    responseParameter.Profile = null;
                    throw new SOLRANEXBusinessException(outMessage);
                }

                // A null or Both notification method defers to the per-bank OTPVerificationMethod
                // setting, and a missing bank id is looked up as 0. "none" (any case) turns the
                // code off, a blank value falls back to "sms", and any other value is stored
                // lowercased.
                if (userProfile.NotificationMethod == null ||
                    userProfile.NotificationMethod == (int)Common.Constants.NotificationMethodType.Both)
                {
                    string configuredVerificationMethod = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPVerificationMethod, userProfile.BankId.GetValueOrDefault());
                    if (!string.IsNullOrWhiteSpace(configuredVerificationMethod) && configuredVerificationMethod.ToLower().Equals("none"))
                        responseParameter.HaveOTP = false;
                    else
                    {
                        OtpVerificationMethod = !string.IsNullOrWhiteSpace(configuredVerificationMethod) ? configuredVerificationMethod.ToLower() : "sms";
                        responseParameter.HaveOTP = true;
                    }
                }
                else if (userProfile.NotificationMethod == (int)Common.Constants.NotificationMethodType.Sms)
                {
                    OtpVerificationMethod = "sms";
                    responseParameter.HaveOTP = true;
                }
                else if (userProfile.NotificationMethod == (int)Common.Constants.NotificationMethodType.Email)
                {
                    OtpVerificationMethod = "email";
                    responseParameter.HaveOTP = true;
                }
                else if (userProfile.NotificationMethod == (int)Common.Constants.NotificationMethodType.Resident)
                {
                    // The Resident method maps to "both", so AfterExecute sends both an SMS and an
                    // email.
                    OtpVerificationMethod = "both";
                    responseParameter.HaveOTP = true;
                }
                else
                {
                    // Any other notification value still asks for a code but leaves
                    // OtpVerificationMethod as it was, so no channel block in AfterExecute
                    // matches.
                    responseParameter.HaveOTP = true;
                }

                responseParameter.VerificationMethod = OtpVerificationMethod;

                // The phone check runs only when a trial row exists. A successful login then
                // resets the failure count to 0 and stamps the time, which restarts the window
                // used by AddLoginTrial.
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
        /// Generates and delivers the one-time code when Execute asked for one, stores it with its
        /// expiry, and then completes the response with the profile and the configured expiry text.
        /// </summary>
        protected override void AfterExecute(T requestParameter, R responseParameter)
        {
            string verifCode;
            // An empty OtpVerificationMethod is not equal to "none", so this branch also runs when
            // Execute left the method unset.
            if (responseParameter.HaveOTP && !OtpVerificationMethod.ToLower().Equals("none"))
            {
                int randomNumber;
                using (RandomNumberGenerator randomGenerator = RandomNumberGenerator.Create())
                {
                    byte[] randomBytes = new byte[4];
                    randomGenerator.GetBytes(randomBytes);
                    // The unsigned 32-bit value modulo 10000 gives 0 to 9999, and the D4 format
                    // pads it to four digits, so 42 becomes "0042".
                    randomNumber = (int)(BitConverter.ToUInt32(randomBytes, 0) % 10000);
                }
                verifCode = randomNumber.ToString("D4");

                //to test if the user is forced to OTP
                var forcedOTP = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.UserNamesForcedOTP).Split(',').ToList();
                // FindIndex returns -1 when the user name is not in the comma-separated
                // UserNamesForcedOTP list. The simulation setting is parsed as an integer, so "1"
                // enables it. Listed users always get a real code; with simulation on, everyone
                // else gets the fixed code and nothing is sent.
                int forcedOTPStatus = forcedOTP.FindIndex(s=> s == requestParameter.UserName);

                //to test if OTP simulation is enabled
                if (Convert.ToBoolean(Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.IsOtpSimulation)))
                    && forcedOTPStatus==-1)
                    verifCode = "1111";
                else
                {
                    // The notification model is built only when the bank's cached configuration
                    // has a positive HostRefIdForNotification; otherwise null is passed to the
                    // send helpers.
                    BankNotificationModel bankNotificationModel = null;
                    if (userProfile != null)
                    {
                        if (userProfile.BankId != null)
                        {
                            var bankConfiguration = CacheManager.Instance.GetBankConfiguration(userProfile.BankId.GetValueOrDefault());
                            if (bankConfiguration != null && bankConfiguration.HostRefIdForNotification > 0)
                            {
                                Merchant merchant = null;
                                Terminal terminal = null;
                                // A merchant user resolves the merchant first and then its default
                                // terminal. Otherwise a terminal user resolves the terminal and
                                // then the merchant through the terminal's NodeId. If neither id
                                // is set, both stay null.
                                if (userProfile.MerchantRefId != null)
                                {
                                    merchant = MerchantDBHelper.GetMerchant(userProfile.MerchantRefId.GetValueOrDefault(), false);
                                    if (merchant != null)
                                    {
                                        terminal = TerminalDBHelper.GetOneDefaultTerminalByMerchantRefId(merchant.MerchantRefId);
                                    }
                                }
                                else if (userProfile.TerminalNodeId != null)
                                {
                                    terminal = TerminalDBHelper.GetTerminal(userProfile.TerminalNodeId.GetValueOrDefault());

                                    if (terminal != null)
                                    {
                                        merchant = MerchantDBHelper.GetMerchant(terminal.NodeId, false);
                                    }
                                }

                                // The null-conditional accesses leave the merchant and terminal
                                // fields null when either lookup found nothing; the generated code
                                // itself is included in the model.
                                bankNotificationModel = new BankNotificationModel()
                                {
                                    MerchantId = merchant?.MerchantId.ToString(),
                                    Action = BankNotificationManagementConstants.LoginUser,
                                    MerchantName = merchant?.MerchantName,
                                    TerminalId = terminal?.TerminalId.ToString(),
                                    MerchantRefId = merchant?.MerchantRefId.ToString(),
                                    TerminalNodeId = terminal?.NodeId.ToString(),
                                    GeneratedOtp = verifCode
                                };
                            }
                        }
                    }
                    bool IsSmsSent = false;
                    bool IsEmailSent = false;
                    // SMS is sent for the Sms and Resident methods, and for Both when Execute
                    // chose "sms" or "both".
                    if (userProfile.NotificationMethod == (int)Common.Constants.NotificationMethodType.Sms ||
                        userProfile.NotificationMethod == (int)Common.Constants.NotificationMethodType.Resident ||
                        (userProfile.NotificationMethod == (int)Common.Constants.NotificationMethodType.Both &&
                         (OtpVerificationMethod.ToLower().Equals("sms") || OtpVerificationMethod.ToLower().Equals("both"))))
                    {
                        string smsText = string.Empty;
                        if (userProfile.BankId != null)
                            smsText = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPSMSMessageTemplate, userProfile.BankId);
                        else
                            smsText = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPSMSMessageTemplate);


                        // The message receives the real code, while originalMessage gets the same
                        // template with the code replaced by asterisks of the same length, so
                        // "1234" appears as "****". A failed send clears the profile and throws.
                        if (!SendSms(
                            mobiles: userProfile.Phone,
                            message: string.Format(smsText, verifCode),
                            bankId: userProfile.BankId,
                            bankNotificationModel: bankNotificationModel,
                            originalMessage: string.Format(smsText, new string('*', verifCode.Length))))
                        {
                            responseParameter.Profile = null;
                            throw new SOLRANEXBusinessException(UserModuleConstants.SentMessage);
                        }
                        IsSmsSent = true;
                    }
                    // Email follows the same rule with "email" in place of "sms". It is checked
                    // independently, so the Resident method and Both with "both" send on both
                    // channels.
                    if (userProfile.NotificationMethod == (int)Common.Constants.NotificationMethodType.Email ||
                        userProfile.NotificationMethod == (int)Common.Constants.NotificationMethodType.Resident ||
                        (userProfile.NotificationMethod == (int)Common.Constants.NotificationMethodType.Both
                        && (OtpVerificationMethod.ToLower().Equals("email") || OtpVerificationMethod.ToLower().Equals("both"))))
                    {
                        string mailMessageBody = string.Empty;
                        string MailSubject = string.Empty;
                        if (userProfile.BankId != null)
                        {
                            mailMessageBody = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPEmailMessageTemplate, userProfile.BankId);
                            MailSubject = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPEmailSubject, userProfile.BankId);
                        }
                        else
                        {
                            mailMessageBody = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPEmailMessageTemplate);
                            MailSubject = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPEmailSubject);
                        }

                        if (!SendEmail(
                            to: userProfile.Email,
                            subject: MailSubject,
                            body: string.Format(mailMessageBody, verifCode),
                           bankId: userProfile.BankId,
                            bankNotificationModel: bankNotificationModel
                            ))
                        {
                            responseParameter.Profile = null;
                            throw new SOLRANEXBusinessException(UserModuleConstants.SentEmail);
                        }
                        else
                            IsEmailSent = true;
                    }
                    // When neither channel sent anything, the response profile is cleared. This
                    // happens, for example, when the notification method matched none of the
                    // channel conditions.
                    if (!(IsEmailSent || IsSmsSent))
                        responseParameter.Profile = null;
                }
                // VerificationCodeExpiryTime is read as "hours:minutes". For "02:30" the value is
                // 30 + 2 × 60 = 150, and that amount is passed to AddSeconds to get the expiry.
                string[] OTPExpiryTime = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.VerificationCodeExpiryTime).Split(':');
                int OTPExpiryHourseToAdd = Convert.ToInt32(OTPExpiryTime[0]);
                int OTPExpiryMinutsToAdd = Convert.ToInt32(OTPExpiryTime[1]) + (OTPExpiryHourseToAdd * 60);
                // Only the time of day is kept for both Time and ExpiryTime, with the date in
                // Date. An expiry that crosses midnight therefore wraps to an early-morning time.
                TimeSpan currentTime = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                LoginVerification LoginVerification = new LoginVerification
                {
                    Message = string.Format(UserModuleConstants.OtpMessage, verifCode),
                    Date = DateTime.Now,
                    Time = currentTime,
                    ExpiryTime = new TimeSpan((DateTime.Now.AddSeconds(OTPExpiryMinutsToAdd)).Hour, (DateTime.Now.AddSeconds(OTPExpiryMinutsToAdd)).Minute, (DateTime.Now.AddSeconds(OTPExpiryMinutsToAdd)).Second),
                    UserId = userProfile.UserId,
                    VerifactionCode = verifCode
                };
                // The verification row holds the code and its expiry for the user; any later step
                // that checks the code reads the row saved here.
                LoginVerificationsDBHelper.SaveLoginVerifications(LoginVerification);
            }
            // Assigns the loaded profile on every path that reaches this line. The raw expiry
            // setting string and the success flag are set whether or not a code was generated.
            responseParameter.Profile = userProfile;
            ((UserLoginRes)responseParameter).VerificationCodeExpiryTime = Convert.ToString(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.VerificationCodeExpiryTime));
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
        #endregion BusinessMethods

        #region Validation Methods
        /// <summary>
        /// Delegates to the configured membership provider's ValidateUser and returns its result
        /// unchanged.
        /// </summary>
        private bool ValidateUser(string userName, string password)
        {
            return Membership.Provider.ValidateUser(userName, password);
        }

        /// <summary>
        /// Counts a failed attempt using a sliding window of TimeToVaildateUser minutes. With a
        /// value of 15, a failure 10 minutes after the last one adds one to TrialCount, and a
        /// failure after 20 minutes resets it to 1. Only Active users are counted; it reloads the
        /// profile by id instead of using the shared userProfile.
        /// </summary>
        private LoginTrial AddLoginTrial(int userId)
        {
            UserProfile userProfile = UserProfileDBHelper.GetUserProfile(userId, false);
            LoginTrial loginTrial = LoginTrialsDBHelper.GetLoginTrialByUserId(userId);

            if (userProfile.Status == (int)UserStatus.Active)
            {
                // The trial row is expected to exist, since BeforeExecute creates one before
                // calling this method.
                TimeSpan timeSpan = DateTime.Now.Subtract(loginTrial.LastLoginDate);

                if (timeSpan.TotalMinutes < Convert.ToInt32(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.TimeToVaildateUser)))
                {
                    loginTrial.TrialCount += 1;
                    loginTrial.LastLoginDate = DateTime.Now;
                }
                else
                {
                    loginTrial.TrialCount = 1;
                    loginTrial.LastLoginDate = DateTime.Now;
                }
                LoginTrialsDBHelper.SaveLoginTrial(loginTrial);
            }
            return loginTrial;
        }

        /// <summary>
        /// Appends one attempt-detail row stamped with the current time, the request IP and an
        /// optional note. These rows are what the captcha and misuse checks count.
        /// </summary>
        private void AddLoginTrialDetails(int userId, string ipAddress, string notes = "")
        {
            LoginTrialsDetails loginTrialsDetails = new LoginTrialsDetails
            {
                UserId = userId,
                DateTime = DateTime.Now,
                IpAddress = ipAddress,
                Notes = notes
            };
            LoginTrialsDetailsDBHelper.Save(loginTrialsDetails);
        }

        /// <summary>
        /// Returns false with a message when something the user depends on is inactive. A user with
        /// no role, or with the Administrator role, passes with an empty message. For other roles
        /// the bank is checked first, then the merchant, terminal or branch according to the role.
        /// </summary>
        private bool CheckBankAndUserActivity(UserProfile user, out string outMessage)
        {

            string userRole = UserProfileDBHelper.GetUserRole(user.UserId);

            if (!string.IsNullOrEmpty(userRole))
            {
                if (userRole != SystemUserType.Administrator.ToString())
                {
                    // Only a user with a bank id is checked; the bank is loaded by that id and its
                    // IsActive flag decides.
                    if (user.BankId != null && !(BankDBHelper.GetBank(Convert.ToInt64(user.BankId)).IsActive))
                    {
                        outMessage = UserModuleConstants.BankInActiveWhenLogin;
                        return false;
                    }
                    // The three merchant roles need a merchant that exists and has
                    // IsTerminalsActive set; a missing merchant also fails.
                    if (userRole == SystemUserType.MerchantAdmin.ToString()
                        || userRole == SystemUserType.MerchantPosOperator.ToString() 
                        || userRole == SystemUserType.MerchantPlatformOperator.ToString())
                    {
                        var merchant = MerchantDBHelper.GetMerchant(Convert.ToInt32(user.MerchantRefId), false);
                        if (merchant == null || !merchant.IsTerminalsActive)
                        {
                            outMessage = MerchantModuleConstants.MerchantTerminalsInActive;
                            return false;
                        }
                    }
                    // A terminal admin with a terminal id fails when that terminal's status is not
                    // Active; without a terminal id the check is skipped.
                    if (userRole == SystemUserType.TerminalAdmin.ToString())
                    {
                        if (user.TerminalNodeId != null)
                        {
                            {
                                if (TerminalDBHelper.GetTerminal(Convert.ToInt32(user.TerminalNodeId)).Status != (int)StatusType.Active)
                                {
                                    outMessage = TerminalModuleConstants.TerminalsInActive;
                                    return false;
                                }
                            }

                        }
                    }

                    // Reads the branch id from the shared userProfile property, which Execute
                    // passes in as user; a missing id becomes 0. A branch that is not found or is
                    // marked deleted fails.
                    if (userRole == SystemUserType.MerchantBranchAdmin.ToString())
                    {
                        var search = MerchantBranchDBHelper.GetMerchantBranch(userProfile.MerchantBranchId.GetValueOrDefault());
                        if (search == null || search.IsDeleted)
                        {
                            outMessage = UserModuleConstants.MerchantBranchNotActive;
                            return false;
                        }
                    }
                }
            }
            // Reached when no check failed, so the out message is set to empty for the caller.
            outMessage = string.Empty;
            return true;
        }

        #endregion Validation Methods
    }
}
