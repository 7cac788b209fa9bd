/*
 * Looks up one exchange rate by the request's id and returns it, failing with InvalidRequest when
 * none is found.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.ExchangeRatesMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ExchangeRateManagement
{
    public class FetchExchangeRate : FetchExchangeRate<FetchExchangeRateReq, FetchExchangeRateRes>
    {
    }

    /// <summary>
    /// An exchange rate
    /// </summary>
    public class FetchExchangeRate<T, R> : TransformOperationBase<T, R>
        where T : FetchExchangeRateReq, new()
        where R : FetchExchangeRateRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            // The rate is placed on the response before the check; on an unknown id the exception
            // stops the operation and Success stays unset.
            responseParameter.ExchangeRate = ExchangeRateDBHelper.GetExchangeRate(requestParameter.Id);
            if (responseParameter.ExchangeRate == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
