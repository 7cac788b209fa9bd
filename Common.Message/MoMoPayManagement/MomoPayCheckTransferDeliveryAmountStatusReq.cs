/*
 * Delivery amount transfer check naming a merchant, a transaction and a Guid reference. The
 * delivery amount is nullable, so null and zero are different values.
 */
using System;
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement
{
    public class MomoPayCheckTransferDeliveryAmountStatusReq : RequestBase
    {
        public int MerchantRefId { get; set; }
        public Guid ReferenceId { get; set; }
        public long? TransactionDeliveryAmount { get; set; }
        public long TransactionId { get; set; }
    }
}
