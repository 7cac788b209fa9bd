/*
 * Response message that bundles one Merchant with its related account, limit, settlement, document
 * and MDR records, plus several bank-level boolean flags. Most related accounts are held as a
 * single object each, while CyberSource, MiGS and MPGS accounts, documents and MDR rows are lists,
 * so a merchant can carry more than one of each. Reference-typed members stay null and the
 * booleans false when the sender does not set them.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class FetchMerchantRes : TransformResponseBase
    {
        public ApplePayAccount ApplePayAccount { get; set; }
        public bool IsBankDomesticRoute { get; set; }
        public bool IsBankMDRExp { get; set; }
        public bool IsBankYallaPay { get; set; }
        public bool IsLockForPipelineApproval { get; set; }
        public decimal MaxBalanceLimit { get; set; }
        public Merchant Merchant { get; set; }
        public AggregatorAccount MerchantAggregatorAccount { get; set; }
        public BenefitAccount MerchantBenefitAccount { get; set; }
        public List<CyberSourceAccountVM> MerchantCyberSourceAccount { get; set; }
        public List<MerchantDocuments> MerchantDocuments { get; set; }
        public EPGAccount MerchantEPGAccount { get; set; }
        public MasterVisaAccount MerchantMasterPathAccount { get; set; }
        /// <summary>
        /// Holds MerchantMDRExpTemplate records; MerchantMDRListData below holds the separate
        /// MerchantMDR rows.
        /// </summary>
        public List<MerchantMDRExpTemplate> MerchantMDRExceptionalList { get; set; }
        public List<MerchantMDR> MerchantMDRListData { get; set; }
        public List<MiGSAccountVM> MerchantMiGSAccount { get; set; }
        public List<MPGSAccountVM> MerchantMPGSAccount { get; set; }
        public mVisaAccount MerchantmVisaAccount { get; set; }
        public MerchantSettlement MerchantSettlementAccount { get; set; }
        public TouchPointAccount MerchantTouchPointAccount { get; set; }
        public TransactionLimit MerchantTransactionLimit { get; set; }
        public WalletAccount MerchantWalletAccount { get; set; }
        public MomoPayAccount MomoPayAccount { get; set; }
        public string QRLinkURL { get; set; }
        /// <summary>
        /// A single string rather than a list, so any multiple ids travel inside that one value.
        /// </summary>
        public string SubMerchantIds { get; set; }
        public TokenizationAccount TokenizationAccount { get; set; }
        public UPGAccountData UPGAccountData { get; set; }
    }
}
