/*
 * Holds one wallet account: mobile number, Tahweel merchant id, ParentMsisdn and parent flag, and
 * identification type and numbers. It also keeps issuance office and governorate ids, either of
 * which may be null, and a deleted flag.
 */
namespace Common.DbPropertyLayer
{
    public class WalletAccount
    {
        public int Id { get; set; }
        public string MobileNumber { get; set; }
        public string MerchantIdTahweel { get; set; }
        public string ParentMsisdn { get; set; }
        public bool IsParent { get; set; }
        public int IdentificationType { get; set; }
        public string IdentificationNumber { get; set; }
        public string NationalId { get; set; }
        public int? IssuancePlaceOfficeId { get; set; }
        public int? GovernorateId { get; set; }
        public bool IsDeleted { get; set; }
    }
}
