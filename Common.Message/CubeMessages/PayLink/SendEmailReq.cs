/*
 * A pay-link request that carries one email: its address, subject and body.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class SendEmailReq : PayLinkRequestBase
    {
        public string Email { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
    }
}
