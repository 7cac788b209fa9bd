/*
 * Exposes the ILookup contract with one Fetch call; the YallaBill base creates a FetchLookup
 * operation for the request and returns whatever response it gives.
 */
using Framework.Interfaces;
using SOLRANEX.YallaBillManagement;
using Common.Message.YallaBillMessages;
using SOLRANEX.Services.Interfaces.YallaBill;
using System.Linq;
using System.ServiceModel;

namespace SOLRANEX.Services.YallaBill
{
    public class LookupService : YallaBillServiceBase, ILookup
    {
        #region ILookup Members

        public FetchLookupRes Fetch(FetchLookupReq request)
        {
            return ExecuteOperation<FetchLookup, FetchLookupReq, FetchLookupRes>(request);
        }

        #endregion
    }
}
