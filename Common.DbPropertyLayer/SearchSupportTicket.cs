namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A support ticket with its merchant, terminal, request type, severity and creator
    /// </summary>
    public class SearchSupportTicket : MerchantRequest
    {
        public decimal MerchantId { get; set; }
        public string MerchantName { get; set; }
        public decimal TerminalId { get; set; }
        public string RequestTypeName { get; set; }
        public string SeverityTypeName { get; set; }
        public string CreatorName { get; set; }
        public int TotalCount { get; set; }
    }
}
