/*
 * Exposes a single Fetch endpoint that passes its request unchanged to the inherited
 * ExecuteOperation with the FetchCount operation and returns the result.
 */
using Common.Message.CountMessages;
using SOLRANEX.CountManagement;
using SOLRANEX.Services.Interfaces.Transform;
using System.Web;

namespace SOLRANEX.Services.Transform
{
    public class CountService : SOLRANEXTransformServiceBase, ICount
    {
        public FetchCountRes Fetch(FetchCountReq request)
        {
            return ExecuteOperation<FetchCount, FetchCountReq, FetchCountRes>(request);
        }
    }
}
