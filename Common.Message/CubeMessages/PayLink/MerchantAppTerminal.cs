using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// A terminal of the merchant as the merchant app lists it
    /// </summary>
    public class MerchantAppTerminal
    {
        public string TerminalId { get; set; }
        public string Name { get; set; }
        public int? TerminalTypeId { get; set; }
        public int NodeId { get; set; }
    }
}
