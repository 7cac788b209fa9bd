/*
 * A pay-link request that carries one text message and the mobile number it goes to.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class SendSmsReq : PayLinkRequestBase
    {
        public string MobileNumber { get; set; }
        public string Message { get; set; }
    }
}
