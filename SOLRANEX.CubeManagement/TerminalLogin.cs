using System;
using System.Collections.Generic;
using System.Web.Security;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages;
using Newtonsoft.Json;
using SOLRANEX.DBHelper;

namespace SOLRANEX.CubeManagement
{
    public class TerminalLogin : TerminalLogin<TerminalLoginModel, TerminalLoginResponse>
    {
    }

    /// <summary>
    /// Signs a terminal in with its user (the user that its deploy made, active, of that terminal) and that user's
    /// password: a new session (the user's CurrentSessionId) that KeepAlive keeps alive. The secure hash also covers the
    /// user name
    /// </summary>
    public class TerminalLogin<T, R> : CubeTerminalOperationBase<T, R>
        where T : TerminalLoginModel, new()
        where R : TerminalLoginResponse, new()
    {
        protected override Dictionary<string, string> SecuredFields(T requestParameter)
        {
            return new Dictionary<string, string> { { MwServerConstants.UserName, requestParameter.UserName } };
        }

        /// <summary>
        /// The request is logged without its password
        /// </summary>
        public override void FillInternalRequest(T request)
        {
            var logged = JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(request));
            logged.Password = null;
            InternalRequest = JsonConvert.SerializeObject(logged);
        }

        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            var user = string.IsNullOrWhiteSpace(requestParameter.UserName) ? null : UserProfileDBHelper.GetUserProfileByUserName(requestParameter.UserName);
            if (user == null || user.IsDeleted || user.TerminalNodeId != RequestTerminal.NodeId || user.Status != (long)UserStatus.Active
                || !Membership.ValidateUser(user.UserName, requestParameter.Password))
            {
                throw new SOLRANEXBusinessException(UserModuleConstants.InvalidUserNameOrPasswordWhenLogin);
            }

            var sessionToken = Guid.NewGuid().ToString("N");
            UserProfileDBHelper.SaveUserProfileLoginData(user.UserId, sessionToken, true);

            var profile = RequestTerminal.ConfigurationProfile_Id.HasValue ? ConfigurationProfilesDBHelper.GetConfigurationProfile(RequestTerminal.ConfigurationProfile_Id.Value) : null;
            responseParameter.SessionToken = sessionToken;
            responseParameter.NodeId = RequestTerminal.NodeId;
            responseParameter.TerminalName = RequestTerminal.Name;
            responseParameter.MerchantName = RequestMerchant.MerchantName;
            responseParameter.ConfigurationVersionMD5 = profile?.VersionMd5;
        }
    }
}
