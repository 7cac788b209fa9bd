using System.Linq;
using Common.Message.ExchangeRatesMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ExchangeRateManagement
{
    public class SearchExchangeRate : SearchExchangeRate<SearchExchangeRateReq, SearchExchangeRateRes>
    {
    }

    /// <summary>
    /// The exchange rates from and to the currencies asked (each may be left out), one page of them with the count of all found
    /// </summary>
    public class SearchExchangeRate<T, R> : TransformOperationBase<T, R>
        where T : SearchExchangeRateReq, new()
        where R : SearchExchangeRateRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            responseParameter.ExchangeRates = ExchangeRateDBHelper.SearchExchangeRates(requestParameter);
            responseParameter.TotalCount = responseParameter.ExchangeRates.Count > 0 ? responseParameter.ExchangeRates.First().TotalCount : 0;
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
