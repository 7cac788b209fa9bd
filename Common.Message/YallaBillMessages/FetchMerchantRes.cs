/*
 * Response gathering one Merchant with its settlement, transaction limit, wallet, aggregator and
 * other account records, its documents, its MDR lists, and bank-level flags. Each is an
 * independent property, and nothing here ties the account records to Merchant, so whoever builds
 * the response fills each one separately.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.YallaBill;
using System;
using System.Collections.Generic;

namespace Common.Message.YallaBillMessages
{
    public class FetchMerchantRes : YallaBillResponseBase
    {
        public bool IsBankDomesticRoute { get; set; }
        public bool IsBankMDRExp { get; set; }
        public bool IsLockForPipelineApproval { get; set; }
        /// <summary>
        /// Nullable, so an absent limit is null rather than 0.
        /// </summary>
        public decimal? MaxBalanceLimit { get; set; }
        public Merchant Merchant { get; set; }
        public AggregatorAccount MerchantAggregatorAccount { get; set; }
        public List<MerchantDocuments> MerchantDocuments { get; set; }
        public MasterVisaAccount MerchantMasterPathAccount { get; set; }
        /// <summary>
        /// Kept apart from MerchantMDRListData; the two lists hold different element types and are
        /// filled separately.
        /// </summary>
        public List<MerchantMDRExpTemplate> MerchantMDRExceptionalList { get; set; }
        public List<MerchantMDR> MerchantMDRListData { get; set; }
        public mVisaAccount MerchantmVisaAccount { get; set; }
        public MerchantSettlement MerchantSettlementAccount { get; set; }
        public TransactionLimit MerchantTransactionLimit { get; set; }
        public WalletAccount MerchantWalletAccount { get; set; }
    }
}
