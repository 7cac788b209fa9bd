/*
 * Commission transfer check naming a merchant, a transaction and a Guid reference.
 */
using System;
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement
{
    public class MomoPayCheckTransferCommissionAmountStatusReq : RequestBase
    {
        public int MerchantRefId { get; set; }
        public Guid ReferenceId { get; set; }
        public long TransactionId { get; set; }
    }
}
