/*
 * Holds a merchant's MPGS login for one bank, with an optional bank host, a URL and a deletion
 * flag.
 */
namespace Common.DbPropertyLayer
{
    public class MPGSAccount
    {
        public int Id { get; set; }
        public int MerchantRefId { get; set; }
        public long BankId { get; set; }
        public int? BankHostId { get; set; }
        public string MerchantName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string URL { get; set; }
        public bool IsDeleted { get; set; }
    }
}
