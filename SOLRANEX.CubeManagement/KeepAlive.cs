using System;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.Exceptions;
using Common.Message.CubeMessages;
using Framework.Manager;
using SOLRANEX.DBHelper;

namespace SOLRANEX.CubeManagement
{
    public class KeepAlive : KeepAlive<KeepAliveRequest, KeepAliveResponse>
    {
    }

    /// <summary>
    /// Keeps a terminal's session alive: the session that its sign-in opened, of a user of that terminal, idle no longer
    /// than LogOutTimeOut minutes (else SessionTokenExpired), is marked active now; answers whether the terminal has taken
    /// its configuration's last version or is to take it now, and that version
    /// </summary>
    public class KeepAlive<T, R> : CubeTerminalOperationBase<T, R>
        where T : KeepAliveRequest, new()
        where R : KeepAliveResponse, new()
    {
        protected override Dictionary<string, string> SecuredFields(T requestParameter)
        {
            return new Dictionary<string, string> { { MwServerConstants.SessionToken, requestParameter.SessionToken } };
        }

        protected override void ExecuteTerminalOperation(T requestParameter, R responseParameter)
        {
            var user = string.IsNullOrWhiteSpace(requestParameter.SessionToken) ? null
                : UserProfileDBHelper.GetTerminalUserProfiles(RequestTerminal.NodeId).FirstOrDefault(u => u.CurrentSessionId == requestParameter.SessionToken);
            int timeOut;
            int.TryParse(SysConfigurationManager.GetConfParameterValue(ConfParameterConstants.LogOutTimeOut), out timeOut);
            if (user == null || !user.IsOnline || (user.LastActivityDate.HasValue && user.LastActivityDate.Value.AddMinutes(timeOut) < DateTime.Now))
            {
                throw new SOLRANEXBusinessException(MwServerConstants.SessionTokenExpired);
            }
            UserProfileDBHelper.SaveUserProfileLoginData(user.UserId, user.CurrentSessionId, true);

            var profile = RequestTerminal.ConfigurationProfile_Id.HasValue ? ConfigurationProfilesDBHelper.GetConfigurationProfile(RequestTerminal.ConfigurationProfile_Id.Value) : null;
            responseParameter.IsUpdated = RequestTerminal.IsUpdated;
            responseParameter.IsUpdateNow = RequestTerminal.IsUpdateNow;
            responseParameter.ConfigurationVersionMD5 = profile?.VersionMd5;
            responseParameter.ServerDateTime = DateTime.Now;
        }
    }
}
