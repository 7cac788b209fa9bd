/*
 * Saves a configuration parameter as the request gives it and answers with the id the save
 * returns. Overriding IgnoreCheckMaintenanceMode to true keeps the operation reachable while the
 * system is in maintenance.
 */
using Common.Message.ConfParamaterMessages;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ConfParamaterManagement
{
    /// <summary>
    /// Binds the generic operation to its own request and response messages.
    /// </summary>
    public class SaveConfParam : SaveConfParam<SaveConfParamReq, SaveConfParamRes>
    {
    }

    public class SaveConfParam<T, R> : TransformOperationBase<T, R>
        where T : SaveConfParamReq, new()
        where R : SaveConfParamRes, new()
    {
        /// <summary>
        /// The system modes are read and changed through these while the system is in maintenance
        /// </summary>
        protected override bool IgnoreCheckMaintenanceMode
        {
            get
            {
                return true;
            }
        }

        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.Id = ConfParameterDBHelper.SaveConfParameter(requestParameter.ConfParameter);
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
