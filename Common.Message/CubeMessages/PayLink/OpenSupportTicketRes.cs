/*
 * Returns the id of the opened support ticket as a long.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class OpenSupportTicketRes : PayLinkResponseBase
    {
        public long TicketId { get; set; }
    }
}
