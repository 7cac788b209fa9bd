/*
 * Exposes host operations as thin wrappers. Each public method passes its request message to the
 * inherited generic ExecuteOperation and returns that call's result unchanged. The operation type
 * is the first type argument, followed by the request and response types. The class holds no
 * fields and makes no checks of its own.
 */
using SOLRANEX.Services.Interfaces.Transform;
using Common.Message.LookupMessages;
using Framework.Definitions;
using Common.Message.HostMessages;
using System.ServiceModel;
using System.ServiceModel.Web;
using SOLRANEX.HostManagement;




namespace SOLRANEX.Services.Transform
{
    public class HostService : SOLRANEXTransformServiceBase, IHost
    {
        #region Host Operations
        public FetchHostRes Fetch(FetchHostReq request)
        {
            return this.ExecuteOperation<HostModule.FetchHost, FetchHostReq, FetchHostRes>(request);
        }
        public FetchAllHostRes FetchAll(FetchAllHostReq request)
        {
            return this.ExecuteOperation<HostModule.FetchAllHost, FetchAllHostReq, FetchAllHostRes>(request);
        }
        public SaveHostRes Save(SaveHostReq request)
        {
            return this.ExecuteOperation<HostModule.SaveHost, SaveHostReq, SaveHostRes>(request);
        }
        public SearchHostRes Search(SearchHostReq request)
        {
            return this.ExecuteOperation<HostModule.SearchHost, SearchHostReq, SearchHostRes>(request);
        }
        public ValidateHostWithMerchantRes ValidateHostWithMerchant(ValidateHostWithMerchantReq request)
        {
            return this.ExecuteOperation<HostModule.ValidateHostWithMerchant,ValidateHostWithMerchantReq, ValidateHostWithMerchantRes>(request);
        }
        public GetNewHostIdRes GetAvailableHostId(GetNewHostIdReq request)
        {
            // Unlike the other operations here, GetNewHostId is not nested in HostModule, and its
            // name matches neither the method name nor the message types.
            return this.ExecuteOperation<GetNewHostId, GetNewHostIdReq, GetNewHostIdRes>(request);
        }

        #endregion
    }
}
