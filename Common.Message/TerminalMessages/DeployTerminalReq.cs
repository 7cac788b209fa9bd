/*
 * Carries what deploying a terminal needs: the Terminal record with its mVisaAccount and
 * VposTerminalConfig, the InventoryId, merchant and branch ids as string arrays, and user contact
 * details, with RegisterUserByMobile a flag and UserId nullable.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class DeployTerminalReq : TransformRequestBase
    {
        public string AcquirerTerminalId { get; set; }
        public string[] AllowedMerchants { get; set; }
        public string Email { get; set; }
        public string FullName { get; set; }
        public int InventoryId { get; set; }
        public string[] MerchantsBranch { get; set; }
        public int NotificationMethod { get; set; }
        public string Phone { get; set; }
        public int PrimaryMerchantRefId { get; set; }
        public bool RegisterUserByMobile { get; set; }
        public Terminal Terminal { get; set; }
        public mVisaAccount TerminalmVisaAccount { get; set; }
        public int? UserId { get; set; }
        public VposTerminalConfig vposTerminalConfig { get; set; }
    }
}
