namespace Common.Message.CubeMessages
{
    /// <summary>
    /// The counts and amounts of the merchant's orders of the terminal, paid and not paid
    /// </summary>
    public class GetMerchantInvoiceBalanceRes : CubeTerminalResponseBase
    {
        public int TotalCountInvoices { get; set; }
        public int TotalCountPaid { get; set; }
        public decimal TotalAmountPaid { get; set; }
        public int TotalCountNotPaid { get; set; }
        public decimal TotalAmountNotPaid { get; set; }
    }
}
