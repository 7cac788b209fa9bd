/*
 * Request to check a transfer and settle a transaction after delivery. It names the merchant, the
 * transaction and its amount, a Guid reference and a callback address.
 */
using System;
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement
{
    public class MoMoPayCheckTransferStatusAndSettleTransactionAfterDeliveryReq : RequestBase
    {
        public string CallBackURL { get; set; }
        public int MerchantRefId { get; set; }
        public Guid ReferenceId { get; set; }
        public long TransactionAmount { get; set; }
        public long TransactionId { get; set; }
    }
}
