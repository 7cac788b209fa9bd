namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A merchant's Mastercard (Master Path) account
    /// </summary>
    public class MasterVisaAccount
    {
        public long Id { get; set; }
        public string AccountId { get; set; }
        public string MerchantAccountId { get; set; }
    }
}
