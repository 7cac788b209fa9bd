/*
 * Reports the NPS link state to a caller by copying the connection and login flags that the NPS
 * listener loop keeps on NPSCommunicator.Instance, without starting or changing anything.
 */
using Common.Message.SysPrefrencesMessages;
using Framework.Core;
using Framework.Manager;
using SOLRANEX.HostsCommunicatorEngine;

namespace SOLRANEX.SysPrefrenceManagement
{
    public class GetNPSLoggedinStatus : GetNPSLoggedinStatus<GetNPSLoggedinStatusReq, GetNPSLoggedinStatusRes>
    {
    }

    public class GetNPSLoggedinStatus<T, R> : TransformOperationBase<T, R>
         where T : GetNPSLoggedinStatusReq, new()
         where R : GetNPSLoggedinStatusRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.IsConnected = NPSCommunicator.Instance.Isconnected;
            responseParameter.IsLoggedIn = NPSCommunicator.Instance.IsLoggedIn;
        }
    }
}
