/*
 * Holds a merchant with its bank, category, location, settlement and limit links, and a set of
 * boolean flags for each payment channel or gateway it may use. Most gateway and account links are
 * nullable long ids, and null means no account of that kind is linked. Several display values
 * (bank name, category name, terminal count, TotalCount) are carried on the same row next to the
 * ids they describe.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class Merchant
    {
        public DateTime? LastUpdateDate { get; set; }
        public DateTime? CreationDate { get; set; }
        public string AcquirerId { get; set; }
        public string Address1 { get; set; }
        public int? AggregatorId { get; set; }
        /// <summary>
        /// AmountEnforce3DS is nullable and stands next to the Enforce3DSecure flag.
        /// </summary>
        public decimal? AmountEnforce3DS { get; set; }
        public long? BankId { get; set; }
        public long? CategoryCodeId { get; set; }
        public long? CountryId { get; set; }
        public bool Enforce3DSecure { get; set; }
        public long? EPGAccountId { get; set; }
        public bool IsAuthCapture { get; set; }
        public bool IsAuthCaptureCyberSource { get; set; }
        public bool IsAuthCaptureEPG { get; set; }
        public bool IsAuthCaptureMPGS { get; set; }
        public bool IsAuthCaptureOneShotMPGS { get; set; }
        public bool IsBenefit { get; set; }
        public bool IsCyberSource { get; set; }
        public bool IsDomesticRoute { get; set; }
        public bool IsEPG { get; set; }
        public bool IsInvoiceCloud { get; set; }
        public bool IsMeeza { get; set; }
        public bool IsMeezaPreAuth { get; set; }
        public bool IsMIGS { get; set; }
        public bool IsMPGS { get; set; }
        public bool IsmVisa { get; set; }
        public bool IsNPG { get; set; }
        public bool IsPayLink { get; set; }
        public bool IsPayShield { get; set; }
        public bool IsPresentment { get; set; }
        public bool IsR2PBulk { get; set; }
        public bool IsSetmVisaBinRange { get; set; }
        public bool IsSingleMessageForMeeza { get; set; }
        public bool IsSVAAccount { get; set; }
        /// <summary>
        /// MerchantParentId is an int?, the same type as MerchantRefId, so a merchant with no
        /// parent has it null.
        /// </summary>
        public int? MerchantParentId { get; set; }
        public bool IsBankCommissionMerchant { get; set; }
        public bool IsTahweel { get; set; }
        public bool IsTerminalsActive { get; set; }
        public bool IsTouchPoint { get; set; }
        public bool IsUPG { get; set; }
        public string Lang { get; set; }
        /// <summary>
        /// Lang and Lat are strings, so coordinates must be parsed before any numeric use.
        /// </summary>
        public string Lat { get; set; }
        public long? MasterPathAccountId { get; set; }
        /// <summary>
        /// MerchantId is a decimal and is not the key; the key is the int MerchantRefId below.
        /// </summary>
        public decimal MerchantId { get; set; }
        public string MerchantName { get; set; }
        /// <summary>
        /// The DataAnnotations Key attribute makes MerchantRefId the primary key for frameworks
        /// that read it, such as Entity Framework, so lookups by key use this int and not
        /// MerchantId.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        public int MerchantRefId { get; set; }
        public string MerchantSecureKey { get; set; }
        public long? mVisaAccountId { get; set; }
        public string NotifySecretKey { get; set; }
        public string NotifyURL { get; set; }
        public long? StateId { get; set; }
        public string TermsAndConditions { get; set; }
        public bool TermsAndConditionsEnabled { get; set; }
        public long? TouchPointAccountId { get; set; }
        public long? UPGAccountId { get; set; }
        public long? WalletAccountId { get; set; }
        public bool IsSettledByAggregator { get; set; }
        /// <summary>
        /// Logo holds the image as raw bytes; it is null when no logo is stored.
        /// </summary>
        public byte[] Logo { get; set; }
        public bool IsMoMoPay { get; set; }
        public long? MomoPayAccountId { get; set; }
        public long? AggregatorAccountId { get; set; }
        public bool IsAggregator { get; set; }
        public string MerchantNameAr { get; set; }
        public string ContactPersonPhone { get; set; }
        public bool IsMerchantApp { get; set; }
        public bool IsMobileSDK { get; set; }
        public int? SettlementId { get; set; }
        public int? TransactionLimitId { get; set; }
        public bool IsActive { get; set; }
        public long? ApplePayAccountId { get; set; }
        public string BankName { get; set; }
        public long? BenefitAccountId { get; set; }
        public string CategoryCodeName { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsMDRExp { get; set; }
        public bool IsTokenized { get; set; }
        public int? SettlementAccountType { get; set; }
        /// <summary>
        /// Terminals is a plain int count on the row; it is not a collection of terminals.
        /// </summary>
        public int Terminals { get; set; }
        public long? TokenizationAccountId { get; set; }
        public bool VPOSEnabled { get; set; }
        public bool YallaPay { get; set; }
        public bool QRLink { get; set; }
        public int TotalCount { get; set; }
        /// <summary>
        /// BankMDRTemplateId is a non-null int, so a merchant with no template reads as 0.
        /// </summary>
        public int BankMDRTemplateId { get; set; }
        public long? BulkMerchantMasterId { get; set; }
        public bool CanRefund { get; set; }
        public bool IsPayMobEnabled { get; set; }
        public string MerchantPayLinkUrl { get; set; }
        public string CreditorAccountNumber { get; set; }
        public string CreditorBank { get; set; }
        /// <summary>
        /// Named as it stands, with the spelling Merchnat, which mappings must match exactly.
        /// </summary>
        public int SubMerchnatSettledTypeId { get; set; }
    }
}
