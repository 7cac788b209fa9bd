/*
 * Unregistration reply carrying the MW action code and message, both strings and null until set.
 */
using Framework.Definitions.Cube;
using System;
using System.Collections.Generic;

namespace Common.Message.PWMSMessages
{
    public class UnregisterWalletMerchantRes : CubeResponseBase
    {
        public string MWActionCode { get; set; }
        public string MWMessage { get; set; }
    }
}
