/*
 * Response that lists the exchange rates as the database-layer ExchangeRate type, without the
 * currency names that ExchangeRateDetails adds.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.ExchangeRatesMessages
{
    public class FetchAllExchangeRateRes : TransformResponseBase
    {
        public List<ExchangeRate> ExchangeRates { get; set; }
    }
}
