/*
 * Response that carries the single exchange rate that FetchExchangeRateReq asked for.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.ExchangeRatesMessages
{
    public class FetchExchangeRateRes : TransformResponseBase
    {
        public ExchangeRate ExchangeRate { get; set; }
    }
}
