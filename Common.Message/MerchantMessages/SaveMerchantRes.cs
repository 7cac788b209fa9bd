/*
 * Response message returning a decimal MerchantId and integer MerchantRefId, the merchant user
 * name, an mVisaAccount, and decimal ids for the Vpos, Web and wallet terminals plus an integer
 * Vpos terminal node id. IsSetmVisaBinRange matches the flag of the same name on
 * MVisaBinMerchantReq.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class SaveMerchantRes : TransformResponseBase
    {
        public bool IsSetmVisaBinRange { get; set; }
        public decimal MerchantId { get; set; }
        public mVisaAccount MerchantmVisaAccount { get; set; }
        public int MerchantRefId { get; set; }
        public string MerchantUserName { get; set; }
        public int VposTerminalNodeId { get; set; }
        public decimal VposTerminalTerminalId { get; set; }
        public decimal WalletTerminalId { get; set; }
        public decimal WebTerminalTerminalId { get; set; }
        public bool WalletRegistered { get; set; }
    }
}
