/*
 * Exposes the INPS contract through the transform base, passing each request to a newly created
 * operation and returning its response.
 */
using Common.Message.SysPrefrencesMessages;
using Framework.Interfaces;
using SOLRANEX.SysPrefrenceManagement;
using SOLRANEX.Services.Interfaces.Transform;
using System.ServiceModel;

namespace SOLRANEX.Services.Transform
{
    public class NPSService : SOLRANEXTransformServiceBase, INPS
    {
        #region INPS Members

        public GetNPSLoggedinStatusRes GetNPSLoggedinStatus(GetNPSLoggedinStatusReq request)
        {
            // The operation types are written with their full namespace; they have the same names
            // as the methods that call them.
            return ExecuteOperation<SOLRANEX.SysPrefrenceManagement.GetNPSLoggedinStatus, GetNPSLoggedinStatusReq, GetNPSLoggedinStatusRes>(request);
        }

        public NPSLoginRes NPSLogin(NPSLoginReq request)
        {
            return ExecuteOperation<SOLRANEX.SysPrefrenceManagement.NPSLogin, NPSLoginReq, NPSLoginRes>(request);
        }

        #endregion
    }
}
