/*
 * Refund status check carrying a base address, a merchant, a terminal and a Guid reference, the
 * transaction with its optional master id, the IsMaster flag, and the amount with optional
 * delivery and logistic parts.
 */
using System;
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement
{
    public class MomoPayCheckRefundStatusReq : RequestBase
    {
        public string BaseURL { get; set; }
        /// <summary>
        /// Sits beside MasterTransactionId. Nothing here requires that id when the flag is true, or
        /// forbids it when the flag is false.
        /// </summary>
        public bool IsMaster { get; set; }
        public long? MasterTransactionId { get; set; }
        public int MerchantRefId { get; set; }
        public Guid ReferenceId { get; set; }
        public int TerminalNodeId { get; set; }
        public long TransactionAmount { get; set; }
        public long? TransactionDeliveryAmount { get; set; }
        public long TransactionId { get; set; }
        public long? TransactionLogisticFees { get; set; }
    }
}
