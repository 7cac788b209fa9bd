/*
 * Identifies a transfer to check by its Guid reference and transaction id, and carries nothing
 * more.
 */
using System;
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement
{
    public class ChkTransferFromMerchantReq : RequestBase
    {
        public Guid ReferenceId { get; set; }
        public long TransactionId { get; set; }
    }
}
