using Common.DbPropertyLayer;

namespace Common.Message.ExchangeRatesMessages
{
    /// <summary>
    /// An exchange rate of a search, with its currencies' names
    /// </summary>
    public class ExchangeRateDetails : ExchangeRate
    {
        public string FromCurrency { get; set; }
        public string ToCurrency { get; set; }
        public int TotalCount { get; set; }
    }
}
