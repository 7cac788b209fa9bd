using Common.Message.ConfParamaterMessages;
using Framework.Core;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ConfParamaterManagement
{
    public class SearchConfParam : SearchConfParam<SearchConfParamReq, SearchConfParamRes>
    {
    }

    /// <summary>
    /// The configuration parameters of the name asked, the bank's own first
    /// </summary>
    public class SearchConfParam<T, R> : TransformOperationBase<T, R>
        where T : SearchConfParamReq, new()
        where R : SearchConfParamRes, new()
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
            responseParameter.ConfParams = ConfParameterDBHelper.SearchConfParameters(requestParameter);
            responseParameter.Success = Framework.Definitions.SuccessEnum.Success;
        }
    }
}
