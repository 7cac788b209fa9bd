/*
 * Extends the Merchant row with the links the unit of work follows when it saves a merchant.
 * Repository.Save writes each linked account before the merchant. It stores that account's key in
 * the id property named by the ForeignKey attribute, or else by the property name plus Id. Then it
 * saves each collection's items after the merchant.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace SOLRANEX.EntityDBHelper
{
    /// <summary>
    /// The unit of work's view of a Merchant row
    /// </summary>
    public class Merchant : Common.DbPropertyLayer.Merchant
    {
        public long? AggregatorAccountId { get; set; }
        /// <summary>
        /// Not mapped; reads and writes the base MerchantRefId, so both spellings hold one value.
        /// </summary>
        [NotMapped]
        public int MerchantRefID { get { return MerchantRefId; } set { MerchantRefId = value; } }
        [NotMapped]
        public long? CategoryCodeID { get { return CategoryCodeId; } set { CategoryCodeId = value; } }
        /// <summary>
        /// With no ForeignKey attribute, Save writes this account's key into AggregatorAccountId.
        /// </summary>
        public AggregatorAccount AggregatorAccount { get; set; }
        public ApplePayAccount ApplePayAccount { get; set; }
        public BenefitAccount BenefitAccount { get; set; }
        /// <summary>
        /// Starts empty so Save can walk it; each item gets the merchant's key before it is saved.
        /// </summary>
        public ICollection<CyberSourceAccount> CyberSourceAccounts { get; set; } = new List<CyberSourceAccount>();
        public EPGAccount EPGAccount { get; set; }
        /// <summary>
        /// Save writes the saved account's key into MasterPathAccountId rather than into a
        /// MasterVisaAccountId property.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("MasterPathAccountId")]
        public MasterVisaAccount MasterVisaAccount { get; set; }
        public ICollection<MerchantData> MerchantDatas { get; set; } = new List<MerchantData>();
        public ICollection<MerchantDocument> MerchantDocuments { get; set; } = new List<MerchantDocument>();
        [NotMapped]
        public decimal MerchantID { get { return MerchantId; } set { MerchantId = value; } }
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("SettlementId")]
        public MerchantSettlement MerchantSettlement { get; set; }
        public ICollection<MiGSAccount> MiGSAccounts { get; set; } = new List<MiGSAccount>();
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("MomoPayAccountId")]
        public MoMoPayAccount MoMoPayAccount { get; set; }
        public ICollection<MPGSAccount> MPGSAccounts { get; set; } = new List<MPGSAccount>();
        public TokenizationAccount TokenizationAccount { get; set; }
        public TouchPointAccount TouchPointAccount { get; set; }
        public TransactionLimit TransactionLimit { get; set; }
        [System.ComponentModel.DataAnnotations.Schema.ForeignKey("UPGAccountId")]
        public UPGAccountData UPGAccountData { get; set; }
        public WalletAccount WalletAccount { get; set; }
    }
}
