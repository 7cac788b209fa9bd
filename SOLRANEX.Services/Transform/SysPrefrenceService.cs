/*
 * Exposes system preference save and fetch, system mode read and update, and a keep-alive call.
 * Each method passes its request to ExecuteOperation and returns the result unchanged, with no
 * state held in the class.
 */
using SOLRANEX.Services.Interfaces.Transform;
using Common.Message.SysPrefrencesMessages;
using Framework.Definitions.Transform;
using SOLRANEX.SysPrefrenceManagement;
using SOLRANEX.Services;
namespace SOLRANEX.Services.Transform
{    
    public class SysPrefrenceService : SOLRANEXTransformServiceBase, ISysPrefrence
    {
        #region Methods

        #region ISysPrefrence Members

        public SaveSysPrefrenceRes Save(SaveSysPrefrenceReq request)
        {
            // Save, Fetch and KeepSystemAlive reach their operations through SysPrefrenceModule.
            // The three system-mode methods use bare operation names resolved from the imported
            // namespaces.
            return ExecuteOperation<SysPrefrenceModule.SaveSysPrefrence, SaveSysPrefrenceReq, SaveSysPrefrenceRes>(request);
        }

        public FetchSysPrefrenceRes Fetch(FetchSysPrefrenceReq request)
        {
            return ExecuteOperation<SysPrefrenceModule.FetchSysPrefrence, FetchSysPrefrenceReq, FetchSysPrefrenceRes>(request);
        }

        public GetSystemModeRes GetSystemMode(GetSystemModeReq request)
        {
            return ExecuteOperation<GetSystemMode, GetSystemModeReq, GetSystemModeRes>(request);
        }

        public UpdateSystemModeRes UpdateSystemMode(UpdateSystemModeReq request)
        {
            return ExecuteOperation<UpdateSystemMode, UpdateSystemModeReq, UpdateSystemModeRes>(request);
        }

        /// <summary>
        /// UpdateSystemModeExternal has request, response and operation types separate from
        /// UpdateSystemMode.
        /// </summary>
        public UpdateSystemModeExternalRes UpdateSystemModeExternal(UpdateSystemModeExternalReq request)
        {
            return ExecuteOperation<UpdateSystemModeExternal, UpdateSystemModeExternalReq, UpdateSystemModeExternalRes>(request);
        }

        /// <summary>
        /// KeepSystemAlive takes and returns the general TransformRequestBase and
        /// TransformResponseBase. Its request therefore carries only what those types define.
        /// </summary>
        public TransformResponseBase KeepSystemAlive(TransformRequestBase request)
        {
            return ExecuteOperation<SysPrefrenceModule.KeepSystemAlive, TransformRequestBase, TransformResponseBase>(request);
        }
        #endregion

        #endregion
    }
}
