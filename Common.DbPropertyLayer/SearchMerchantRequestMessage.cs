namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A message of a support ticket with the name of the user who wrote it
    /// </summary>
    public class SearchMerchantRequestMessage : MerchantRequestMessage
    {
        public string UserName { get; set; }
        public int TotalCount { get; set; }
    }
}
