/*
 * Returns one terminal: its Terminal record, mVisaAccount and VposTerminalConfig, the same three
 * types DeployTerminalReq sends, plus display strings such as bank, template, status and primary
 * merchant names, the TerminalMerchantDetails list, and CanBeDeleted, false unless the sender sets
 * it.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class FetchTerminalRes : TransformResponseBase
    {
        public string AppName { get; set; }
        /// <summary>
        /// Nullable long, unlike the int BankId of BuildConfigurationProfileReq.
        /// </summary>
        public long? BankId { get; set; }
        public string BankName { get; set; }
        public bool CanBeDeleted { get; set; }
        public string DigiQRTerminalName { get; set; }
        public string MeezaId { get; set; }
        public string MerchantBranchsName { get; set; }
        public string NotificationNumber { get; set; }
        public string PrimaryMerchantName { get; set; }
        public Terminal Terminal { get; set; }
        public string TerminalEmail { get; set; }
        public List<TerminalMerchantDetails> TerminalMerchants { get; set; }
        public mVisaAccount TerminalmVisaAccount { get; set; }
        public string TerminalSerial { get; set; }
        public string TerminalStatusName { get; set; }
        public string TerminalTemplateName { get; set; }
        public VposTerminalConfig vposTerminalConfig { get; set; }
    }
}
