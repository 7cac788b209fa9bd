/*
 * Saves the system preference from the request as given, with no checks on its fields, and returns
 * the id produced by SystemPrefrencesDBHelper.SaveSystemPrefrence.
 */
using Common.Message.SysPrefrencesMessages;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SysPrefrenceModule
{
    public class SaveSysPrefrence : SaveSysPrefrence<SaveSysPrefrenceReq, SaveSysPrefrenceRes>
    {
    }

    public class SaveSysPrefrence<T, R> : TransformOperationBase<T, R>
        where T : SaveSysPrefrenceReq, new()
        where R : SaveSysPrefrenceRes, new()
    {
        protected override bool IgnoreCheckMaintenanceMode
        {
            get
            {
                return true;
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The returned id is cast to long for the response; the same helper also creates the
            // default record in FetchSysPrefrence.
            responseParameter.SysPrefrenceId = (long)SystemPrefrencesDBHelper.SaveSystemPrefrence(requestParameter.SystemPrefrence);
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
