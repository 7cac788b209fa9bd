/*
 * Choices for opening a support ticket: request types, severity types and terminals, each a list
 * of Lookup entries.
 */
using System;
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace Common.Message.CubeMessages.PayLink
{
    public class OpenSupportTicketLookupsRes : PayLinkResponseBase
    {
        public List<Lookup> RequestTypes { get; set; }
        public List<Lookup> SeverityTypes { get; set; }
        public List<Lookup> Terminals { get; set; }
    }
}
