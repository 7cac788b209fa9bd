/*
 * Extends PayLinkResponseBase with the refund's ReferenceId as a string.
 */
using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.MTNRefund
{
    public class MTNRefundRes : PayLinkResponseBase
    {
        public string ReferenceId { get; set; }
    }
}
