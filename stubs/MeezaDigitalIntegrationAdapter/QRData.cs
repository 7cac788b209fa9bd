// Stand-in for the Meeza Digital integration adapter's QR parser, which no registry serves: the QR data that the
// merchant code tags and pay-link QR codes are composed from, as EMVCo merchant-presented QR fields.
namespace MeezaDigitalIntegrationAdapter.QRParser
{
    public class QRData
    {
        public QRData() : this(false) { }

        public QRData(bool isStatic)
        {
            IsStatic = isStatic;
        }

        public bool IsStatic { get; set; }
        public string MerchantCategoryCode { get; set; }
        public string TransactionCurrency { get; set; }
        public string TransactionAmount { get; set; }
        public string CountryCode { get; set; }
        public string MerchantName { get; set; }
        public string MerchantCity { get; set; }
        public MVisaAccountInformation MVisaAccountInformation { get; set; }
        public MerchantAccountInformation MerchantAccountTahweelInfo { get; set; }
        public AdditionalDataFieldTemplate AdditionalDataFieldTemplate { get; set; }
        public AdditionalData AdditionalData { get; set; }
    }

    public class MVisaAccountInformation
    {
        public string PAN { get; set; }
    }

    public class MerchantAccountInformation
    {
        public string NetworkID { get; set; }
        public string MerchantID { get; set; }
    }

    public class AdditionalDataFieldTemplate
    {
        public string StoreLabel { get; set; }
        public string BillNumber { get; set; }
        public string CustomerLabel { get; set; }
        public string PurposeOfTransaction { get; set; }
        public string ReferenceLabel { get; set; }
        public string TerminalLabel { get; set; }
        public string LoyaltyNumber { get; set; }
        public string MobileNumber { get; set; }
    }

    public class AdditionalData
    {
        public long? BranchID { get; set; }
    }

    public class ILVItem
    {
        public string Tag { get; set; }
        public string ID { get => Tag; set => Tag = value; }
        public string Value { get; set; }
        public System.Collections.Generic.List<ILVItem> SubItems { get; set; }

        public override string ToString()
        {
            return Tag + Value.Length.ToString("D2") + Value;
        }
    }

    public static class QRConstants
    {
        public const string TransactionCurrency = "818";
        public const string CountryCode = "EG";
    }
}
