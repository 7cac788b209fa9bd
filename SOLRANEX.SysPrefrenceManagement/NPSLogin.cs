/*
 * Handles a login request by starting the NPS listener loop, which performs the logon itself;
 * repeat requests leave an already running loop alone.
 */
using Common.Message.SysPrefrencesMessages;
using Framework.Core;

namespace SOLRANEX.SysPrefrenceManagement
{
    public class NPSLogin : NPSLogin<NPSLoginReq, NPSLoginRes>
    {
    }

    public class NPSLogin<T, R> : TransformOperationBase<T, R>
        where T : NPSLoginReq, new()
        where R : NPSLoginRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            NPSManagement.NPSManager.StartTCPListner();
        }
    }
}
