/*
 * Returns an available host id from HostsDBHelper in HostId; no request field is read.
 */
using Common.Message.HostMessages;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.HostManagement
{
    public class GetNewHostId : GetNewHostId<GetNewHostIdReq, GetNewHostIdRes>
    {
    }

    public class GetNewHostId<T, R> : TransformOperationBase<T, R> where T : GetNewHostIdReq, new()
        where R : GetNewHostIdRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.HostId = HostsDBHelper.GetAvailableHostId();
        }
    }
}
