namespace Common.DbPropertyLayer
{
    /// <summary>
    /// The rate of a currency in another: one unit of the first is Rate units of the second (currencies by their ids in Currency)
    /// </summary>
    public class ExchangeRate
    {
        public long Id { get; set; }
        public int FromCurrencyId { get; set; }
        public int ToCurrencyId { get; set; }
        public decimal Rate { get; set; }
    }
}
