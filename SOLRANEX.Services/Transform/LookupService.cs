/*
 * Serves lookup fetches by handing each request to ExecuteOperation. FetchWithSearch shares its
 * request and response types with Fetch, so only the operation class, FetchLookupWithSearch versus
 * FetchLookup, tells the two apart.
 */
using System.Linq;
using SOLRANEX.Services;
using SOLRANEX.Services.Interfaces.Transform;
using Common.Message.LookupMessages;

using SOLRANEX.LookupManagement;

namespace SOLRANEX.Services.Transform
{
    public class LookupService : SOLRANEXTransformServiceBase, ILookup
    {

        #region ILookup Members

        public FetchLookupRes Fetch(FetchLookupReq request)
        {
            return ExecuteOperation<FetchLookup, FetchLookupReq, FetchLookupRes>(request);
        }

        public FetchLookupRes FetchWithSearch(FetchLookupReq request)
        {
            return ExecuteOperation<FetchLookupWithSearch, FetchLookupReq, FetchLookupRes>(request);
        }



        #endregion
    }
}
