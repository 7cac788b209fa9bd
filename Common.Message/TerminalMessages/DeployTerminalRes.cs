/*
 * Returns deployment results: the NodeId, the primary merchant's decimal id and name, a
 * ConfigurationContent string, the terminal's serial, user name and host name, and account ids as
 * strings.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TerminalMessages
{
    public class DeployTerminalRes : TransformResponseBase
    {
        public string ConfigurationContent { get; set; }
        public string HostName { get; set; }
        public string MerchantIdTahweel { get; set; }
        public string MVisaAccountId { get; set; }
        public string MVisaMerchantAccountId { get; set; }
        public long NodeId { get; set; }
        public decimal PrimaryMerchantId { get; set; }
        public string PrimaryMerchantName { get; set; }
        public string SerialNumber { get; set; }
        public string TerminalUserName { get; set; }
    }
}
