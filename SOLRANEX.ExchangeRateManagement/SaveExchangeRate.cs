/*
 * Validates an exchange rate and hands it to ExchangeRateDBHelper to store, returning the id the
 * helper gives back. The checks run in a fixed order, and each stops the operation with its own
 * error.
 */
using Common.Constants;
using Common.Exceptions;
using Common.Message.ExchangeRatesMessages;
using Framework.Core;
using Framework.Definitions;
using SOLRANEX.DBHelper;

namespace SOLRANEX.ExchangeRateManagement
{
    public class SaveExchangeRate : SaveExchangeRate<SaveExchangeRateReq, SaveExchangeRateRes>
    {
    }

    /// <summary>
    /// Adds or changes the rate of a currency in another (two currencies of the Currency table; a rate above zero)
    /// </summary>
    public class SaveExchangeRate<T, R> : TransformOperationBase<T, R>
        where T : SaveExchangeRateReq, new()
        where R : SaveExchangeRateRes, new()
    {
        protected override void Execute(T requestParameter, R responseParameter)
        {
            var exchangeRate = requestParameter.ExchangeRate;
            if (exchangeRate == null)
            {
                // A missing rate object is a system error, unlike the business errors raised by
                // the checks below.
                throw new SOLRANEXSystemException(MwServerConstants.InvalidRequest);
            }
            // The currencies must differ and both must exist: FromCurrencyId 3 with ToCurrencyId 3
            // fails here even when currency 3 exists, and because this runs before the rate check,
            // such a request with a rate of 0 reports InvalidRequest rather than InvalidAmount.
            if (exchangeRate.FromCurrencyId == exchangeRate.ToCurrencyId || CurrencyDBHelper.GetCurrency(exchangeRate.FromCurrencyId) == null
                || CurrencyDBHelper.GetCurrency(exchangeRate.ToCurrencyId) == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            if (exchangeRate.Rate <= 0)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidAmount);
            }
            // An id of 0 or below skips this check; a positive id must name a stored rate.
            if (exchangeRate.Id > 0 && ExchangeRateDBHelper.GetExchangeRate(exchangeRate.Id) == null)
            {
                throw new SOLRANEXBusinessException(MwServerConstants.InvalidRequest);
            }
            responseParameter.Id = ExchangeRateDBHelper.SaveExchangeRate(exchangeRate);
            responseParameter.Success = SuccessEnum.Success;
        }
    }
}
