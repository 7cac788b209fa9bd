using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The wallet system's transaction of the payment
    /// </summary>
    public class CheckMobilePayOTPRes : PayLinkResponseBase
    {
        public string ExternalTxnId { get; set; }
    }
}
