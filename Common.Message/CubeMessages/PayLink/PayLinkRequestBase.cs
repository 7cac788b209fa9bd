using System;
using System.Collections.Generic;
using Framework.Definitions;

namespace Common.Message.CubeMessages.PayLink
{
    public class PayLinkRequestBase : RequestBase
    {
        public int ClientId { get; set; }
        public string DateTimeLocalTrxn { get; set; }
        public bool IsMobileSDK { get; set; }
        public string MerchantId { get; set; }
        public string SecureHash { get; set; }
        public string TerminalId { get; set; }
    }
}
