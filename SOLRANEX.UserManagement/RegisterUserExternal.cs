/*
 * Lets an outside caller register a plain user without logging in, reusing RegisterUser's
 * validation and execution. BeforeExecute accepts the request only when its HMac matches a hash of
 * the user name, role, password and TxnDateTime, computed with the configured secret key. It also
 * requires the role to be SystemUserType.User. FillPipelineData is emptied, so no pipeline data is
 * set.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.UserMessages;
using Framework.Core;
using Framework.Definitions;
using Framework.Manager;
using SOLRANEX.DBHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace SOLRANEX.UserManagement
{
    public class RegisterUserExternal : RegisterUserExternal<RegisterUserExternalReq, RegisterUserExternalRes>
    {
    }

    public class RegisterUserExternal<T, R> : RegisterUser<T, R>
       where T : RegisterUserExternalReq, new()
       where R : RegisterUserExternalRes, new()
    {

        public override bool AllowAnonymous
        {
            get { return true; }
        }

        protected override void ValidateRequest(T requestParameter)
        {
            base.ValidateRequest(requestParameter);
        }

        public override void FillPipelineData(T requestParameter)
        {

        }

        #region event handlers

        /// <summary>
        /// Handler for subscription of before operation.
        /// </summary>
        protected override void BeforeExecute(T requestParameter, R responseParameter)
        {
            // A missing HMac is rejected before hashing; the comparison uses FixedTimeEquals
            // rather than ==.
            if (requestParameter.HMac == null || !Security.SecureHash.FixedTimeEquals(RegisterUserExternalHMAC(requestParameter as T), requestParameter.HMac))
            {
                throw new SOLRANEXNotAuthorizedException(MwServerConstants.NotAuthorized);
            }
            // Any role other than the plain user role is refused, even with a valid signature.
            if ((requestParameter as RegisterUserReq).UserRole != SystemUserType.User.ToString())
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
        }



        private string RegisterUserExternalHMAC(T request)
        {
            var data = ComposeData(new Dictionary<string, string>
            {
                {MwServerConstants.UserName, (request as RegisterUserReq).UserName},
                {MwServerConstants.UserRole, (request as RegisterUserReq).UserRole},
                {MwServerConstants.Password, (request as RegisterUserReq).Password},
                {MwServerConstants.TxnDateTime, request.TxnDateTime}
            });
            // The key comes from configuration; the sender has to use the same key and field set
            // for the hashes to match.
            string secretKey = SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.RegisterUserExternalSecretKey);
            return Security.SecureHash.GenerateSecureHash(data, secretKey);
        }

        /// <summary>
        /// Joins non-blank values as key=value pairs separated by &amp;, in the dictionary's
        /// enumeration order, e.g. a=1, b=null, c=3 gives "a=1&amp;c=3". Blank fields drop out of
        /// the signed string, and a null dictionary gives an empty string.
        /// </summary>
        private static string ComposeData(Dictionary<string, string> requestParameters)
        {
            if (requestParameters == null)
            {
                return string.Empty;
            }
            string stringToAuthenticate = string.Empty;
            requestParameters = requestParameters.ToDictionary(pair => pair.Key, pair => pair.Value);
            foreach (var item in requestParameters)
            {
                if (item.Value != null && !string.IsNullOrWhiteSpace(item.Value))
                {
                    stringToAuthenticate += string.Format("{0}={1}&", item.Key, item.Value);
                }
            }
            return stringToAuthenticate.Trim('&');
        }
        #endregion event handlers
    }
}
