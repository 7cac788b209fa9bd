/*
 * Saves a terminal with the same Terminal, mVisaAccount, VposTerminalConfig and merchant fields as
 * DeployTerminalReq, but without the inventory item or user contact details.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class SaveTerminalReq : TransformRequestBase
    {
        public string[] AllowedMerchants { get; set; }
        public string[] MerchantsBranch { get; set; }
        public int PrimaryMerchantRefId { get; set; }
        public Terminal Terminal { get; set; }
        public mVisaAccount TerminalmVisaAccount { get; set; }
        public VposTerminalConfig vposTerminalConfig { get; set; }
    }
}
