/*
 * Handles a forgot-password request from a caller who is not logged in. It checks the user name
 * and mobile number against the stored profile and then filters by user type and account status.
 * It then chooses how a one-time code is delivered, sends a six-digit code by SMS and/or email,
 * and records the attempt. The handlers pass state to each other through instance fields, so they
 * depend on running in order. ValidateRequest sets isRequestValid, BeforeExecute loads
 * curreUserProfile, Execute sets OtpVerificationMethod and HaveOTP, and AfterExecute reads all of
 * them.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.UserMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.DBHelper;
using SOLRANEX.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace SOLRANEX.UserManagement
{
    /// <summary>
    /// Closes the generic service over the concrete forgot-password request and response types.
    /// </summary>
    public class ForgotPasswordTrialsService : ForgotPasswordTrialsService<ForgotPasswordTrialsReq, ForgotPasswordTrialsRes>
    {
        public ForgotPasswordTrialsService()
        {
        }
    }

    public class ForgotPasswordTrialsService<T, R> : TransformOperationBase<T, R>
        where T : ForgotPasswordTrialsReq, new()
        where R : ForgotPasswordTrialsRes, new()
    {
        #region members

        /// <summary>
        /// Collects the names of required request fields that are blank, so that all of them are
        /// reported in one error.
        /// </summary>
        protected List<string> errors = new List<string>();
        protected long currCommunicationLog;
        /// <summary>
        /// Starts false, so BeforeExecute rejects the request unless ValidateRequest completed
        /// every check.
        /// </summary>
        protected bool isRequestValid = false;
        protected Exception validationEx = null;
        /// <summary>
        /// Loaded in BeforeExecute and read by Execute and AfterExecute, so those two handlers
        /// assume it is non-null.
        /// </summary>
        private UserProfile curreUserProfile;
        /// <summary>
        /// Holds the lower-cased delivery channel chosen in Execute, either "sms", "email", "both"
        /// or a bank-configured value. AfterExecute compares against it to decide which messages to
        /// send.
        /// </summary>
        public string OtpVerificationMethod = string.Empty;

        #endregion enforcements

        #region enforcements

        /// <summary>
        /// Returns true because the user has no session when they have forgotten their password.
        /// </summary>
        public override bool AllowAnonymous
        {
            get { return true; }
        }

        #endregion enforcements

        #region event handlers

        /// <summary>
        /// Handler for subscription of validation request.
        /// </summary>
        protected override void ValidateRequest(T requestParameter)
        {
            // Validation failures are logged and swallowed here. The outcome is carried only in
            // isRequestValid, so BeforeExecute raises a generic InvalidRequest instead of the
            // detailed field list.
            try
            {
                if (requestParameter == null)
                {
                    throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
                }
                if (string.IsNullOrWhiteSpace(requestParameter.UserName))
                {
                    errors.Add(MwServerConstants.UserName);
                }
                if (string.IsNullOrWhiteSpace(requestParameter.UserMobileNumber))
                {
                    errors.Add(MwServerConstants.UserMobileNumber);
                }
                
                if (string.IsNullOrWhiteSpace(requestParameter.DateTimeCreated))
                {
                    errors.Add(MwServerConstants.DateTimeCreated);
                }
                // Builds a comma-separated list of missing fields. For example, two missing fields
                // A and B give ",A,B", and Trim(',') turns that into "A,B" for the message.
                if (errors.Any())
                {
                    StringBuilder builder = new StringBuilder();
                    foreach (var item in errors)
                    {
                        builder.Append("," + item);
                    }

                    throw new SOLRANEXSystemException(string.Format(MwServerConstants.RequestFieldsRequiredError, builder.ToString().Trim(',')));
                }
                isRequestValid = true;
            }
            catch (Exception ex)
            {
                LogManager.LogException(ex);
                isRequestValid = false;
                return;
            }
        }

        /// <summary>
        /// Handler for subscription of before operation.
        /// </summary>
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            if (!isRequestValid)
            {
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest, validationEx);
            }
            curreUserProfile = UserProfileDBHelper.GetUserProfileByUserNameForgotPassword(requestParameter.UserName);
            // All of these failures produce the same message, so the caller cannot tell which
            // check failed. The stored Phone only has to contain the supplied number as a
            // substring, and the supplied number must be 11 to 14 characters long. A 10-character
            // number is rejected even when it appears in Phone.
            if (curreUserProfile == null || !curreUserProfile.Phone.Contains(requestParameter.UserMobileNumber) || requestParameter.UserMobileNumber.Length > 14 || requestParameter.UserMobileNumber.Length < 11)
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.InvalidUserNameOrEmailOrMobileWhenForgotPassword);
            }
        }

        /// <summary>
        /// Handler for subscription of response finalization.
        /// </summary>
        protected override void Execute(T requestParameter, R responseParameter)
        {
            try
            {
                // Only the listed user types may reset a password this way, and each of them must
                // be linked to a bank. Every other user type is rejected with the same generic
                // message.
                if (curreUserProfile.UserType == "Terminal" || curreUserProfile.UserType == "Merchant" || curreUserProfile.UserType == "AggregatorMerchantAdmin" || curreUserProfile.UserType == "Merchant" || curreUserProfile.UserType == "AggregatorAccountAdmin")
                {
                    if (!curreUserProfile.BankId.HasValue)
                    {
                        throw new SOLRANEXBusinessException(UserModuleConstants.InvalidUserNameOrEmailOrMobileWhenForgotPassword);
                    }
                }
                else
                {
                    throw new SOLRANEXBusinessException(UserModuleConstants.InvalidUserNameOrEmailOrMobileWhenForgotPassword);
                }

                // Pending, blocked, expired and dormant accounts each get their own error. Any
                // other status value passes through.
                if (curreUserProfile.Status == (int)UserStatuses.Pending)
                {
                    throw new SOLRANEXBusinessException(UserModuleConstants.UserNotActive);
                }
                else if (curreUserProfile.Status == (int)UserStatuses.Blocked)
                {
                    throw new SOLRANEXBusinessException(UserModuleConstants.BlockedAccount);
                }
                else if (curreUserProfile.Status == (int)UserStatuses.Expired)
                {
                    throw new SOLRANEXBusinessException(UserModuleConstants.ExpiredAccount);
                }
                else if (curreUserProfile.Status == (int)UserStatuses.Dormant)
                {
                    throw new SOLRANEXBusinessException(UserModuleConstants.DormantAccount);
                }


                // A null or 1 NotificationMethod defers to the bank's OTPVerificationMethod
                // setting. "none" in any letter case turns the code off. A missing or blank
                // setting falls back to "sms", and any other value is used lower-cased.
                if (curreUserProfile.NotificationMethod == null || curreUserProfile.NotificationMethod == 1)
                {
                    var otpVerificationMethod = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPVerificationMethod, curreUserProfile.BankId);
                    if (otpVerificationMethod != null && !string.IsNullOrWhiteSpace(otpVerificationMethod) && otpVerificationMethod.ToLower().Equals("none"))
                    {
                        responseParameter.HaveOTP = false;
                    }
                    else
                    {
                        OtpVerificationMethod = otpVerificationMethod != null && !string.IsNullOrWhiteSpace(otpVerificationMethod) ? otpVerificationMethod.ToLower() : "sms";
                        responseParameter.HaveOTP = true;
                    }
                }
                else
                {
                    // Values 2, 3 and 4 choose SMS, email or both directly, and HaveOTP is set to
                    // true for every value in this branch.
                    switch (curreUserProfile.NotificationMethod)
                    {
                        case 2:
                            OtpVerificationMethod = "sms";
                            break;
                        case 3:
                            OtpVerificationMethod = "email";
                            break;
                        case 4:
                            OtpVerificationMethod = "both";
                            break;
                    }
                    responseParameter.HaveOTP = true;
                }

                responseParameter.VerificationMethod = OtpVerificationMethod;
                ((ForgotPasswordTrialsRes)responseParameter).VerificationCodeExpiryTime = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.VerificationCodeExpiryTime);
            }
            catch (Exception ex)
            {
                // Rewraps every failure, including the business exceptions above, as a business
                // exception that carries only the message text.
                throw new SOLRANEXBusinessException(ex.Message);
            }
        }

        protected override void AfterExecute(T requestParameter, R responseParameter)
        {
            // Without an expected code, nothing is sent or saved and OprationSuccess is false.
            if (responseParameter.HaveOTP && !OtpVerificationMethod.ToLower().Equals("none"))
            {
                // Pads the code to six digits, so 4217 becomes "004217".
                string _pin = NextSecureNumber(0, 1000000).ToString("D6");

                var bankNotificationModel = (Common.Message.BankNotificationManagement.BankNotificationModel)null;
                // The notification model is built only when the user's bank has a positive
                // HostRefIdForNotification. Otherwise it stays null and is passed to the senders
                // as null.
                if (curreUserProfile != null && curreUserProfile.BankId != null)
                {
                    BankConfiguration bankConfiguration = CacheManager.Instance.GetBankConfiguration((long)curreUserProfile.BankId);
                    if (bankConfiguration != null && (bankConfiguration.HostRefIdForNotification ?? 0) > 0)
                    {
                        Merchant merchant = (Merchant)null;
                        Terminal terminal = (Terminal)null;
                        // A merchant-linked user resolves the merchant first and then its default
                        // terminal. A terminal-linked user resolves the terminal first and then
                        // the first merchant allowed on it.
                        if (curreUserProfile.MerchantRefId.HasValue)
                        {
                            merchant = MerchantDBHelper.GetMerchant((long)(int)curreUserProfile.MerchantRefId, false);
                            if (merchant != null)
                                terminal = TerminalDBHelper.GetOneDefaultTerminalByMerchantRefId((decimal)merchant.MerchantRefId);
                        }
                        else if (curreUserProfile.TerminalNodeId.HasValue)
                        {
                            terminal = TerminalDBHelper.GetTerminal((int)curreUserProfile.TerminalNodeId);
                            if (terminal != null)
                                merchant = MerchantDBHelper.GetTerminalAllowedMerchants(terminal.NodeId).FirstOrDefault();
                        }
                        bankNotificationModel = new Common.Message.BankNotificationManagement.BankNotificationModel()
                        {
                            MerchantId = merchant != null ? merchant.MerchantId.ToString() : (string)null,
                            Action = BankNotificationManagementConstants.LoginUser,
                            MerchantName = merchant != null ? merchant.MerchantName : (string)null,
                            TerminalId = terminal != null ? terminal.TerminalId.ToString() : (string)null,
                            MerchantRefId = merchant != null ? merchant.MerchantRefId.ToString() : (string)null,
                            TerminalNodeId = terminal != null ? terminal.NodeId.ToString() : (string)null,
                            GeneratedOtp = _pin
                        };
                    }
                }

                // Because && binds tighter than ||, SMS goes out when the profile says 2 or 4. It
                // also goes out when the profile defers to the bank setting and that setting is
                // "sms" or "both".
                if (curreUserProfile.NotificationMethod == 2 || curreUserProfile.NotificationMethod == 4 || (curreUserProfile.NotificationMethod == null || curreUserProfile.NotificationMethod == 1) && (OtpVerificationMethod.ToLower().Equals("sms") || OtpVerificationMethod.ToLower().Equals("both")))
                {
                    string value = string.Empty;
                    if (curreUserProfile.BankId != null)
                    {
                        // Uses the bank-specific SMS template when the user has a bank and the
                        // global template otherwise. The {0} placeholder receives the code.
                        value = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPSMSMessageTemplate, curreUserProfile.BankId);
                    }
                    else
                    {
                        value = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPSMSMessageTemplate);
                    }

                    // Passes two texts: the real message, and a copy with the code replaced by the
                    // same number of asterisks ("******"). A failed send throws, so no trial is
                    // recorded.
                    if (!SendSms(curreUserProfile.Phone, string.Format(value, _pin), string.Format(value, new string(char.Parse("*"), _pin.Length)), 0, curreUserProfile.BankId, bankNotificationModel))
                    {
                        throw new SOLRANEXBusinessException(UserModuleConstants.SentMessage);
                    }
                }

                // Mirrors the SMS condition for email. Profile values 3 or 4 send directly, and a
                // deferring profile sends when the bank setting is "email" or "both".
                if (curreUserProfile.NotificationMethod == 3 || curreUserProfile.NotificationMethod == 4 || (curreUserProfile.NotificationMethod == null || curreUserProfile.NotificationMethod == 1) && (OtpVerificationMethod.ToLower().Equals("email") || OtpVerificationMethod.ToLower().Equals("both")))
                {
                    string otpMessage = string.Empty;
                    string otpSubject = string.Empty;
                    if (curreUserProfile.BankId != null)
                    {
                        otpMessage = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPEmailMessageTemplate, curreUserProfile.BankId);
                        otpSubject = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPEmailSubject, curreUserProfile.BankId);
                    }
                    else
                    {
                        otpMessage = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPEmailMessageTemplate);
                        otpSubject = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.OTPEmailSubject);
                    }

                    // A failed email throws after any SMS has already been sent, and in that case
                    // the trial is not saved.
                    if (!SendEmail(curreUserProfile.Email, otpSubject, string.Format(otpMessage, _pin), true, (List<System.Net.Mail.Attachment>)null, (string)null, curreUserProfile.BankId, (System.Net.Mail.LinkedResource)null, true, bankNotificationModel))
                    {
                        throw new SOLRANEXBusinessException(UserModuleConstants.SentEmail);
                    }
                }

                // Saved only after every required message has gone out. The time stamp is the
                // server's clock, not the request's DateTimeCreated. Parsing the code to long
                // drops leading zeros, so "004217" is stored as 4217.
                ForgetPasswordTrialsDBHelper.SaveForgetPasswordTrialsAccount(new ForgetPasswordTrialsAccounts
                {
                    UserName = curreUserProfile.UserName,
                    DateTimeCreated = DateTime.Now,
                    UserMobileNumber = requestParameter.UserMobileNumber,
                    OtpCode = long.Parse(_pin)

                });

                responseParameter.OprationSuccess = true;
            }
            else
            {
                responseParameter.OprationSuccess = false;
            }
        }

        /// <summary>
        /// Returns a uniformly random integer in [minValue, maxValue) using a cryptographic
        /// generator. maxValue must be greater than minValue, because a zero range would cause a
        /// division by zero.
        /// </summary>
        private static int NextSecureNumber(int minValue, int maxValue)
        {
            uint range = (uint)(maxValue - minValue);
            // Trims the range to the largest multiple of range so that every remainder is equally
            // likely. With range 1,000,000, uint.MaxValue % range is 967,295, so limit is
            // 4,294,000,000.
            uint limit = uint.MaxValue - (uint.MaxValue % range);
            byte[] buffer = new byte[4];
            uint value;
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                // Redraws any 32-bit value at or above limit instead of letting the leftover
                // values skew the low remainders.
                do
                {
                    rng.GetBytes(buffer);
                    value = BitConverter.ToUInt32(buffer, 0);
                }
                while (value >= limit);
            }
            return (int)(minValue + value % range);
        }

        #endregion event handlers
    }
}
