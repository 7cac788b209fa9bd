/*
 * Pay-link request to check a Benefit payment's status from its amount, currency and extra
 * information, all passed as strings.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class CheckBenefitTxnStatusReq : PayLinkRequestBase
    {
        public string Amount { get; set; }
        public string Currency { get; set; }
        public string ExtraInfo { get; set; }
    }
}
