/*
 * Status request carrying a host, a merchant, a terminal, a transaction, a Guid id, the merchant's
 * debt as a long, and MoMo Pay API user and password strings.
 */
using System;
using Framework.Definitions;

namespace Common.Message.MoMoPayManagement
{
    public class MTNR2PMerchantToOVAStatusReq : RequestBase
    {
        public int HostId { get; set; }
        public Guid Id { get; set; }
        public long MerchantDebt { get; set; }
        public int MerchantRefId { get; set; }
        public string MomoPayApiPassword { get; set; }
        public string MomoPayApiUser { get; set; }
        public int TerminalNodeId { get; set; }
        public long TransactionId { get; set; }
    }
}
