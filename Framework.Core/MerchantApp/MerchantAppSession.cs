using System;
using System.Linq;
using System.Security.Cryptography;
using Common.Constants;
using Common.DbPropertyLayer;
using Common.Exceptions;
using Common.Message.YallaBillMessages;
using Framework.Manager;
using SOLRANEX.DBHelper;

namespace Framework.Core
{
    /// <summary>
    /// The merchant app's sign-in: a merchant user's name and password are checked as YallaBill's sign-in checks them (merchant users
    /// only, trials counted and the account blocked after too many, its status, bank and merchant active); the signed-in user gets an API
    /// token (the header AuthorizationHeader that PayLinkOperationBase reads) and a secure-hash key to sign its requests with
    /// </summary>
    public static class MerchantAppSession
    {
        public static UserProfile SignIn(string userName, string password, string requestIp = null)
        {
            var answer = new MerchantAppUserLogin().ExecuteOperation(new UserLoginReq { UserName = userName, Password = password, RequestIp = requestIp });
            if (answer.Success != SuccessEnum.Success || answer.Profile == null)
            {
                throw new SOLRANEXBusinessException(answer.Errors?.FirstOrDefault() ?? UserModuleConstants.InvalidUserNameOrPasswordWhenLogin);
            }
            return answer.Profile;
        }

        /// <summary>
        /// A new API token and secure-hash key of the user, valid for the parameter TokenExpirationTimeLimit's minutes (30 where it is not set),
        /// which each request extends
        /// </summary>
        public static string IssueToken(UserProfile user, out string secureHashKey, out DateTime expireTime)
        {
            var token = NewKey();
            secureHashKey = NewKey();
            expireTime = DateTime.Now.AddMinutes(int.Parse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.TokenExpirationTimeLimit) ?? "30"));
            UserProfileDBHelper.UserApiLogin(user.UserId, token, expireTime, secureHashKey);
            return token;
        }

        private static string NewKey()
        {
            var bytes = new byte[32];
            using (var generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(bytes);
            }
            return string.Concat(bytes.Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// YallaBill's sign-in without its OTP: the app signs its requests with the API token instead
        /// </summary>
        private class MerchantAppUserLogin : SOLRANEX.YallaBillManagement.UserLogin<UserLoginReq, UserLoginRes>
        {
            protected override void AfterExecute(UserLoginReq requestParameter, UserLoginRes responseParameter)
            {
                responseParameter.Profile = userProfile;
                responseParameter.Success = SuccessEnum.Success;
            }
        }
    }
}
