/*
 * Request that names, by its Id, the exchange rate to delete.
 */
using Framework.Definitions.Transform;

namespace Common.Message.ExchangeRatesMessages
{
    public class DeleteExchangeRateReq : TransformRequestBase
    {
        public long Id { get; set; }
    }
}
