/*
 * Asks for the support-ticket lookups; it adds no fields to its base.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class OpenSupportTicketLookupsReq : PayLinkRequestBase
    {
    }
}
