/*
 * Response that holds one page of matching exchange rates, with their currency names, and the
 * count of all matches.
 */
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.ExchangeRatesMessages
{
    public class SearchExchangeRateRes : TransformResponseBase
    {
        public List<ExchangeRateDetails> ExchangeRates { get; set; }
        public int TotalCount { get; set; }
    }
}
