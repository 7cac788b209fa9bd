/*
 * Login operation whose execution only starts the listener loop; the request and response values
 * are neither read nor filled.
 */
using Common.Message.SysPrefrencesMessages;
using Framework.Core;
using SOLRANEX.NPGManagement;

namespace SOLRANEX.SysPrefrenceManagement
{
    public class NPGLogin : NPGLogin<NPGLoginReq, NPGLoginRes>
    {
    }
    public class NPGLogin<T, R> : TransformOperationBase<T, R> where T : NPGLoginReq, new() where R : NPGLoginRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            NPGManager.StartTCPListner();
        }
    }
}
