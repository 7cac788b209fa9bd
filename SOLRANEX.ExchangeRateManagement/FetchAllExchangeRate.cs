/*
 * Returns every exchange rate from ExchangeRateDBHelper in one response, with no paging or filter.
 */
using Common.Message.ExchangeRatesMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ExchangeRateManagement
{
    public class FetchAllExchangeRate : FetchAllExchangeRate<FetchAllExchangeRateReq, FetchAllExchangeRateRes>
    {
    }

    /// <summary>
    /// All the exchange rates
    /// </summary>
    public class FetchAllExchangeRate<T, R> : TransformOperationBase<T, R>
        where T : FetchAllExchangeRateReq, new()
        where R : FetchAllExchangeRateRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // Nothing from the request is used here; an empty table gives whatever the helper
            // returns for no rows, and Success is still set.
            responseParameter.ExchangeRates = ExchangeRateDBHelper.GetAllExchangeRates();
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
