/*
 * Exposes the balance search as a service call by passing the request unchanged to the inherited
 * ExecuteOperation, with SearchBalanceManagement as the operation type.
 */
using SOLRANEX.Services.Interfaces.Transform;
using BalanceManagementModule;
using Common.Message.BalanceManagement;

namespace SOLRANEX.Services.Transform
{
    public class BalanceManagementServices : SOLRANEXTransformServiceBase, IBalanceManagement
    {
        public SearchBalanceManagementRes SearchBalanceManagement(SearchBalanceManagementReq request)
        {
            return ExecuteOperation<SearchBalanceManagement, SearchBalanceManagementReq, SearchBalanceManagementRes>(request);
        }
    }
}
