namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A merchant of a terminal, with the merchant's name and PayLink flag and the branch's name
    /// </summary>
    public class TerminalMerchantDetails : TerminalMerchant
    {
        public string MerchantName { get; set; }
        /// <summary>
        /// Whether the merchant uses PayLink
        /// </summary>
        public bool IsPayLink { get; set; }
        public string BranchName { get; set; }
    }
}
