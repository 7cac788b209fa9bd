using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MerchantWithActiveTerminal
    {
        public string AcquirerId { get; set; }
        public string ActiveDigQRTerminalCount { get; set; }
        public string ActiveECommerceTerminalCount { get; set; }
        public string ActiveMiniPOSORPOSTerminalCount { get; set; }
        public string ActiveTerminalCount { get; set; }
        public int Aggregator { get; set; }
        public string CategoryCodeID { get; set; }
        public int MerchantApp { get; set; }
        public string MerchantFinancialAccount { get; set; }
        public string MerchantId { get; set; }
        public int MobileSDK { get; set; }
        public int Paylink { get; set; }
    }
}
