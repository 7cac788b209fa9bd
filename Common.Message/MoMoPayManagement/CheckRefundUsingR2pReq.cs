/*
 * Request to check a refund made through R2P, naming the host, merchant and terminal, the
 * transaction and its master, a Guid reference, and a long amount.
 */
using System;
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement
{
    public class CheckRefundUsingR2pReq : RequestBase
    {
        public int HostId { get; set; }
        /// <summary>
        /// Plain long here, so it reads zero when not set.
        /// </summary>
        public long MasterTransactionId { get; set; }
        public int MerchantRefId { get; set; }
        public Guid ReferenceId { get; set; }
        public long TerminalNodeId { get; set; }
        public long TransactionAmount { get; set; }
        public long TransactionId { get; set; }
    }
}
