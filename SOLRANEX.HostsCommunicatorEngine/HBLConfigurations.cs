/*
 * Per-message settings that add a merchant reference id and a terminal node id to IsWebRequest.
 */
using System;
using System.Collections.Generic;

namespace SOLRANEX.HostsCommunicatorEngine
{
    public class HBLConfigurations : AdditionalConfigurations
    {
        public string MerchantRefId { get; set; }
        public string TerminalNodeId { get; set; }
    }
}
