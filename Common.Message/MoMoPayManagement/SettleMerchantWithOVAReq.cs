/*
 * Settlement request holding the merchant's balance and debt as longs, along with bank, merchant,
 * terminal, transaction and optional master ids, and the MerchantTransferNonSettleRequests list of
 * MomoPayTransferAfterDeliveryStatus records.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using System.Collections.Generic;

namespace Common.Message.MoMoPayManagement
{
    public class SettleMerchantWithOVAReq : RequestBase
    {
        public long BankId { get; set; }
        public long? MasterTransactionId { get; set; }
        public long MerchantBalance { get; set; }
        public long MerchantDebt { get; set; }
        public long MerchantRefId { get; set; }
        /// <summary>
        /// A List reference that is null until assigned. To a reader, an empty list and null are
        /// different values.
        /// </summary>
        public List<MomoPayTransferAfterDeliveryStatus> MerchantTransferNonSettleRequests { get; set; }
        public long TerminalNodeId { get; set; }
        public long TransactionId { get; set; }
    }
}
