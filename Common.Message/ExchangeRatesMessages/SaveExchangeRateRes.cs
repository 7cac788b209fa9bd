/*
 * Response that returns the Id of the exchange rate that was saved.
 */
using Framework.Definitions.Transform;

namespace Common.Message.ExchangeRatesMessages
{
    public class SaveExchangeRateRes : TransformResponseBase
    {
        public long Id { get; set; }
    }
}
