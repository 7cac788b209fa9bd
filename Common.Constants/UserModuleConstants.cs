/*
 * Holds the user-facing messages and limits for sign-in, account state, verification and password
 * changes as compile-time constants. Const values are copied into every assembly that uses them,
 * so a change here reaches callers only after they are rebuilt.
 */
using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class UserModuleConstants
    {
        public const string AnotherSessionLogin = "The user signed in from another session.";
        public const string SessionTerminated = "The session has ended; sign in again.";
        public const string UserNotAuthorizes = "The user is not authorized.";
        public const string BankInActiveWhenLogin = "The user's bank is not active.";
        public const string BlockedAccount = "The account is blocked.";
        public const string BlockedAccountForMissUse = "The account is blocked for misuse.";
        public const string DormantAccount = "The account is dormant.";
        public const string ExpiredAccount = "The account has expired.";
        public const string InvalidUserNameOrEmailOrMobileWhenForgotPassword = "The user name, e-mail or mobile is not valid.";
        public const string InvalidUserNameOrPasswordWhenLogin = "The user name or password is not valid.";
        public const string MerchantBranchNotActive = "The merchant branch is not active.";
        public const string NoMobile = "The user has no mobile number.";
        /// <summary>
        /// A composite format string: string.Format(OtpMessage, code) puts the code at {0}, so with
        /// code 482913 the text reads Verification code 482913.
        /// </summary>
        public const string OtpMessage = "Verification code {0}";
        /// <summary>
        /// The text reports a failed e-mail send, and SentMessage below reports a failed SMS send.
        /// </summary>
        public const string SentEmail = "The e-mail could not be sent.";
        public const string SentMessage = "The SMS could not be sent.";
        public const string SetVerificationCode = "Enter the verification code.";
        public const string UserNotActive = "The user is not active.";
        public const string UserReachedLoginLimit = "The user reached the sign-in limit.";
        public const string VerifyCode = "The verification code is not valid.";
        public const string InvalidOldPassword = "The old password is not right.";
        public const string PasswordsNotMatched = "The new password and its confirmation differ.";
        public const string UserNameExists = "The user name is taken.";
        public const string UserNotFound = "The user was not found.";
        /// <summary>
        /// MinUserIds and MaxUserIds bound a six-digit range from 100000 to 999999, which is 900000
        /// values when both ends count.
        /// </summary>
        public const int MaxUserIds = 999999;
        public const int MinUserIds = 100000;
    }
}
