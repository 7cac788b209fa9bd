/*
 * Answers a RegisterTerminalReq with the pay-link result and the deployed terminal's id, node id
 * and user name.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class RegisterTerminalRes : PayLinkResponseBase
    {
        public string TerminalId { get; set; }
        public long NodeId { get; set; }
        public string TerminalUserName { get; set; }
    }
}
