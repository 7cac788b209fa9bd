using Common.Message.SysPrefrencesMessages;
using SOLRANEX.Services.Interfaces.Transform;

namespace SOLRANEX.Services.Transform
{
    /// <summary>
    /// Runs NPGLogin, which starts the NPG listener (NPGManager) that the NPG refund needs logged on;
    /// the first commit holds no service that runs it, as the NPSService runs NPSLogin
    /// </summary>
    public class NPGService : SOLRANEXTransformServiceBase, INPG
    {
        public NPGLoginRes NPGLogin(NPGLoginReq request)
        {
            return ExecuteOperation<SOLRANEX.SysPrefrenceManagement.NPGLogin, NPGLoginReq, NPGLoginRes>(request);
        }
    }
}
