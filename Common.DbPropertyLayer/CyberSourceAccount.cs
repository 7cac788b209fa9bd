/*
 * Holds the CyberSource credentials of a merchant for one bank, optionally tied to a bank host by
 * a nullable id. IsDeleted is a flag on the row, so readers that want live accounts have to check
 * it.
 */
namespace Common.DbPropertyLayer
{
    public class CyberSourceAccount
    {
        public int Id { get; set; }
        public int MerchantRefId { get; set; }
        public long BankId { get; set; }
        public int? BankHostId { get; set; }
        public string MerchantId { get; set; }
        public string KeyId { get; set; }
        public string SecretKey { get; set; }
        public string APIKey { get; set; }
        public string APIKeyIdentifier { get; set; }
        public string ThirdPartyCertificationNumber { get; set; }
        public bool IsDeleted { get; set; }
    }
}
