/*
 * Request that names, by its Id, the one exchange rate to fetch.
 */
using Framework.Definitions.Transform;

namespace Common.Message.ExchangeRatesMessages
{
    public class FetchExchangeRateReq : TransformRequestBase
    {
        public long Id { get; set; }
    }
}
