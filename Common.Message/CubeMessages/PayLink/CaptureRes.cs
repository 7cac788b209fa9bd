using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The capture as the host answered it
    /// </summary>
    public class CaptureRes : PayLinkResponseBase
    {
        public string AuthCode { get; set; }
        public string MerchantReference { get; set; }
        public string NetworkReference { get; set; }
        public string ReceiptNumber { get; set; }
        public long SystemReference { get; set; }
    }
}
