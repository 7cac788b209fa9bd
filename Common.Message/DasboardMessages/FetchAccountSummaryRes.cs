using Framework.Definitions.Transform;

namespace Common.Message.DasboardMessages
{
    /// <summary>
    /// The merchant's AMS balance, its running (shadow) balance and their sum, in the major unit of its bank's default currency
    /// </summary>
    public class FetchAccountSummaryRes : TransformResponseBase
    {
        public decimal Balance { get; set; }
        public decimal RunningBalance { get; set; }
        public decimal AvailableBalance { get; set; }
        public int CurrencyId { get; set; }
    }
}
