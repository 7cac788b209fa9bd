/*
 * Looks up one host by reference id, host id or name and, when a host is found, attaches the BINs
 * stored under its reference id. The response is marked successful even when no host matches.
 */
using Common.DbPropertyLayer;
using Common.Message.HostMessages;
using Framework.Core;
using SOLRANEX.DBHelper;
using System.Collections.Generic;

namespace HostModule
{

    public class FetchHost : FetchHost<FetchHostReq, FetchHostRes>
    {
    }

    public class FetchHost<T, R> : TransformOperationBase<T, R>
        where T : FetchHostReq, new()
        where R : FetchHostRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Key precedence is a positive HostRefId, then a positive HostId; the name is used
            // only when both are zero or negative.
            if (requestParameter.HostRefId > 0)
                responseParameter.Host = HostsDBHelper.GetHost(requestParameter.HostRefId);
            else if (requestParameter.HostId > 0)
                responseParameter.Host = HostsDBHelper.GetHostByHostId(requestParameter.HostId);
            else
                responseParameter.Host = HostsDBHelper.GetHostByName(requestParameter.HostName);

            // When no host is found, HostBINsList keeps whatever value the response already held.
            if (responseParameter.Host != null)
            {
                List<HostBINs> binLists = HostBINsDBHelper.SelectHostBINListByHostRefId(responseParameter.Host.HostRefId);
                responseParameter.HostBINsList = binLists ?? (new List<HostBINs>());
            }
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
