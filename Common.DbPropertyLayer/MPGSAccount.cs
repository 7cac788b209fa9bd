namespace Common.DbPropertyLayer
{
    public class MPGSAccount
    {
        public int Id { get; set; }
        public int MerchantRefId { get; set; }
        public long BankId { get; set; }
        public int? BankHostId { get; set; }
    }
}
