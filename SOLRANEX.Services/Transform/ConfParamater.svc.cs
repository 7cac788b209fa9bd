/*
 * Exposes configuration-parameter operations through IConfParamater. Each method forwards its
 * request unchanged to the inherited ExecuteOperation with an operation class from
 * ConfParamaterManagement and returns the result as is. There is no local state or validation.
 */
using Common.Message.ConfParamaterMessages;
using Common.Message.CubeMessages;
using SOLRANEX.ConfParamaterManagement;
using SOLRANEX.Services.Interfaces.Transform;
using System.Web;

namespace SOLRANEX.Services.Transform
{
    public class ConfParamaterService : SOLRANEXTransformServiceBase, IConfParamater
    {
        public FetchConfParamRes Fetch(FetchConfParamReq request)
        {
            return ExecuteOperation<FetchConfParam, FetchConfParamReq, FetchConfParamRes>(request);
        }

        public FetchAllConfParamRes FetchAll(FetchAllConfParamReq request)
        {
            return ExecuteOperation<FetchAllConfParam, FetchAllConfParamReq, FetchAllConfParamRes>(request);
        }

        public SaveConfParamRes Save(SaveConfParamReq request)
        {
            return ExecuteOperation<SaveConfParam, SaveConfParamReq, SaveConfParamRes>(request);
        }

        public SearchConfParamRes Search(SearchConfParamReq request)
        {
            return ExecuteOperation<SearchConfParam, SearchConfParamReq, SearchConfParamRes>(request);
        }
        /// <summary>
        /// Cache reload uses the message types ReloadCachinRequest/ReloadCachinResponse, imported
        /// from CubeMessages or ConfParamaterMessages, and runs the ReloadCaching operation. Use
        /// those exact names when changing it.
        /// </summary>
        public ReloadCachinResponse ReloadCaching(ReloadCachinRequest request)
        {
            return ExecuteOperation<ReloadCaching, ReloadCachinRequest, ReloadCachinResponse>(request);
        }
    }
}
