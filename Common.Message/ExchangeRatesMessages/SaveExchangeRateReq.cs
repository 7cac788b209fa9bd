/*
 * Request that carries the whole exchange rate record to save.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;

namespace Common.Message.ExchangeRatesMessages
{
    public class SaveExchangeRateReq : TransformRequestBase
    {
        public ExchangeRate ExchangeRate { get; set; }
    }
}
