namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A row of a merchant's discount rates: its MDR or an exceptional one, by terminal type and channel
    /// </summary>
    public class MerchantExceptional
    {
        public decimal MerchantId { get; set; }
        public string MDRType { get; set; }
        public int TypeId { get; set; }
        public string TerminalType { get; set; }
        public string Channel { get; set; }
        public string Rule { get; set; }
        public string From { get; set; }
        public string To { get; set; }
        public decimal? Flat { get; set; }
        public decimal? Percentage { get; set; }
        public decimal? MinLimits { get; set; }
        public decimal? MaxLimits { get; set; }
    }
}
