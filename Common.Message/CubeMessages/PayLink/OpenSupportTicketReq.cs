using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// A support ticket about one of the merchant's terminals (the request's where none is named)
    /// </summary>
    public class OpenSupportTicketReq : PayLinkRequestBase
    {
        public int? TerminalNodeId { get; set; }
        public int? RequestTypeId { get; set; }
        public int? SeverityTypeId { get; set; }
        public string RequestDetails { get; set; }
    }
}
