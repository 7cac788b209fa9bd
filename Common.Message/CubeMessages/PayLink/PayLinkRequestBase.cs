using System;
using System.Collections.Generic;
using Framework.Definitions.Cube;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// A pay-link request is a Cube request: the Cube service runs GenerateQR and CheckTxnStatus on it
    /// </summary>
    public class PayLinkRequestBase : CubeRequestBase
    {
        public int ClientId { get; set; }
        public string DateTimeLocalTrxn { get; set; }
        public bool IsMobileSDK { get; set; }
        public string MerchantId { get; set; }
        public string SecureHash { get; set; }
        public string TerminalId { get; set; }
    }
}
