/*
 * Refund request carrying an auth request id, a host, a Guid id, a mobile number, a base address,
 * merchant, terminal, transaction and master ids, and the amounts.
 */
using System;
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement
{
    public class MomoPayGetTokenAndRefundReq : RequestBase
    {
        public string AuthReqId { get; set; }
        public string BaseURL { get; set; }
        public int HostId { get; set; }
        public Guid Id { get; set; }
        public long? MasterTransactionId { get; set; }
        public int? MerchantRefId { get; set; }
        public string MobileNumber { get; set; }
        public int TerminalNodeId { get; set; }
        public long TransactionAmount { get; set; }
        public long? TransactionDeliveryAmount { get; set; }
        public long TransactionId { get; set; }
        /// <summary>
        /// A plain long here, unlike the nullable delivery amount, so a fee that was never given
        /// reads as zero.
        /// </summary>
        public long TransactionLogisticFees { get; set; }
    }
}
