/*
 * Exposes exchange-rate fetch, fetch-all, save, delete and search as service methods. Each method
 * passes its request to ExecuteOperation, naming a matching operation class, request type and
 * response type as generic arguments, and returns that call's result unchanged. The class has no
 * fields, so calls share no state here and can come in any order.
 */
using SOLRANEX.Services;
using SOLRANEX.Services.Interfaces.Transform;
using Common.Message.ExchangeRatesMessages;

using SOLRANEX.ExchangeRateManagement;

namespace SOLRANEX.Services.Transform
{
    /// <summary>
    /// Every method has the same one-line shape. Adding an operation means adding one more
    /// ExecuteOperation call with its three type arguments in the same order: operation, request,
    /// response.
    /// </summary>
    public class ExchangeRateService : SOLRANEXTransformServiceBase, IExchangeRate
    {

        #region IExchangeRate Members

        public FetchExchangeRateRes Fetch(FetchExchangeRateReq request)
        {
            return ExecuteOperation<FetchExchangeRate, FetchExchangeRateReq, FetchExchangeRateRes>(request);
        }

        public FetchAllExchangeRateRes FetchAll(FetchAllExchangeRateReq request)
        {
            return ExecuteOperation<FetchAllExchangeRate, FetchAllExchangeRateReq, FetchAllExchangeRateRes>(request);
        }

        public SaveExchangeRateRes Save(SaveExchangeRateReq request)
        {
            return ExecuteOperation<SaveExchangeRate, SaveExchangeRateReq, SaveExchangeRateRes>(request);
        }

        public DeleteExchangeRateRes Delete(DeleteExchangeRateReq request)
        {
            return ExecuteOperation<DeleteExchangeRate, DeleteExchangeRateReq, DeleteExchangeRateRes>(request);
        }

        public SearchExchangeRateRes Search(SearchExchangeRateReq request)
        {
            return ExecuteOperation<SearchExchangeRate, SearchExchangeRateReq, SearchExchangeRateRes>(request);
        }




        #endregion
    }
}
