/*
 * Request for one page of exchange rates, which can be narrowed to a source currency, a target
 * currency, or both; a null currency id leaves that side open.
 */
using Framework.Definitions.Transform;

namespace Common.Message.ExchangeRatesMessages
{
    public class SearchExchangeRateReq : TransformRequestBase
    {
        public int? FromCurrencyId { get; set; }
        public int? ToCurrencyId { get; set; }
        public int DisplayStart { get; set; }
        public int DisplayLength { get; set; }
    }
}
