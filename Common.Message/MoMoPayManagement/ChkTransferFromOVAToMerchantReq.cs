/*
 * Request naming a merchant, a terminal, a transaction and a Guid reference. TerminalNodeId is an
 * int here, while SendR2PReq holds it as a long.
 */
using System;
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement
{
    public class ChkTransferFromOVAToMerchantReq : RequestBase
    {
        public int MerchantRefId { get; set; }
        public Guid ReferenceId { get; set; }
        public int TerminalNodeId { get; set; }
        public long TransactionId { get; set; }
    }
}
