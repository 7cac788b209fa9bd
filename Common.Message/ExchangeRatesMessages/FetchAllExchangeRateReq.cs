/*
 * Request for all exchange rates, with no fields beyond its base type.
 */
using Framework.Definitions.Transform;

namespace Common.Message.ExchangeRatesMessages
{
    public class FetchAllExchangeRateReq : TransformRequestBase
    {
    }
}
