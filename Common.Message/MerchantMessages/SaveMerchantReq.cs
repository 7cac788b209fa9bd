/*
 * Request message carrying one Merchant together with its related accounts, settlement data,
 * transaction limit, documents, MDR rows and exceptional MDR rules, plus user details and acquirer
 * id strings. It mirrors much of FetchMerchantRes, but some members differ in name or type:
 * settlement is MerchantSettlementData, the TouchPoint, EPG and Benefit accounts drop the Merchant
 * prefix, MaxBalanceLimit is a nullable decimal here, and exceptional rules arrive as
 * MerchantMDRExceptionalVM items in addition to MerchantMDRExpTemplate records.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class SaveMerchantReq : TransformRequestBase
    {
        public string LogoPath { get; set; }
        public Merchant Merchant { get; set; }
        public List<MerchantDocuments> MerchantDocuments { get; set; }
        public List<CyberSourceAccountVM> MerchantCyberSourceAccount { get; set; }
        public List<MerchantMDRExpTemplate> MerchantMDRExpTemplate { get; set; }
        public List<MiGSAccountVM> MerchantMiGSAccount { get; set; }
        /// <summary>
        /// Plain int, so it is zero when the sender does not set it.
        /// </summary>
        public int MerchantNotificationMethod { get; set; }
        public MerchantSettlement MerchantSettlementData { get; set; }
        public string MerchantUserEmail { get; set; }
        public string MerchantUserFullName { get; set; }
        public string MerchantUserName { get; set; }
        public ApplePayAccount ApplePayAccount { get; set; }
        public BenefitAccount BenefitAccount { get; set; }
        /// <summary>
        /// Nullable, like MakerDate below, so both may be left null.
        /// </summary>
        public int? CreatedUserID { get; set; }
        public EPGAccount EPGAccount { get; set; }
        public DateTime? MakerDate { get; set; }
        public decimal? MaxBalanceLimit { get; set; }
        public AggregatorAccount MerchantAggregatorAccount { get; set; }
        public MasterVisaAccount MerchantMasterPassAccount { get; set; }
        public List<MerchantMDRExceptionalVM> MerchantMDRExceptional { get; set; }
        public List<MerchantMDR> MerchantMDRListData { get; set; }
        public List<MPGSAccountVM> MerchantMPGSAccount { get; set; }
        public mVisaAccount MerchantmVisaAccount { get; set; }
        public TransactionLimit MerchantTransactionLimit { get; set; }
        public WalletAccount MerchantWalletAccount { get; set; }
        public MomoPayAccount MomoPayAccount { get; set; }
        public TokenizationAccount TokenizationAccount { get; set; }
        public TouchPointAccount TouchPointAccount { get; set; }
        public UPGAccountData UPGAccountData { get; set; }
        public string VposAcquirerId { get; set; }
        public string WebAcquirerId { get; set; }
    }
}
