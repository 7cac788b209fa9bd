/*
 * Request message keyed by MerchantRefId and TerminalNodeId, with nullable branch and wallet ids
 * and a string mVisaAccountId that may all be left unset.
 */
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.MerchantMessages
{
    public class GetBraroNiaCodeReq : TransformRequestBase
    {
        public long? MerchantBranckId { get; set; }
        public int MerchantRefId { get; set; }
        public string mVisaAccountId { get; set; }
        public int TerminalNodeId { get; set; }
        public long? WalletAccountId { get; set; }
    }
}
