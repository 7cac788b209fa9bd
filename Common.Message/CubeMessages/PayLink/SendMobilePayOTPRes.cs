using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The wallet system's transaction that waits for the OTP
    /// </summary>
    public class SendMobilePayOTPRes : PayLinkResponseBase
    {
        public long TxnId { get; set; }
    }
}
