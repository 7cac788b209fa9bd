/*
 * Settlement request for one transaction of a merchant and terminal. It carries the same
 * MomoPayTransferAfterDeliveryStatus list as SettleMerchantWithOVAReq, but uses int ids instead of
 * long.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement
{
    public class SettleTransferTransactionReq : RequestBase
    {
        public int MerchantRefId { get; set; }
        public List<MomoPayTransferAfterDeliveryStatus> MerchantTransferNonSettleRequests { get; set; }
        public int TerminalNodeId { get; set; }
        public long TransactionId { get; set; }
    }
}
