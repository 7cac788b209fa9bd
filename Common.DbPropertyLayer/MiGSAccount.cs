/*
 * Links a merchant reference and a bank to a set of AMA values held as plain strings. BankHostId
 * is optional while BankId is required, and IsDeleted defaults to false.
 */
namespace Common.DbPropertyLayer
{
    public class MiGSAccount
    {
        public int Id { get; set; }
        public int MerchantRefId { get; set; }
        public long BankId { get; set; }
        public int? BankHostId { get; set; }
        public string AMAAccessCode { get; set; }
        public string AMAMerchantId { get; set; }
        public string AMAPassword { get; set; }
        public string AMASecretHashKey { get; set; }
        public string AMAUser { get; set; }
        public bool IsDeleted { get; set; }
    }
}
