/*
 * Refund reply with an action code and the refund's transaction id, both strings and null when
 * unset.
 */
using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.MoMoPayManagement
{
    public class MomoPayRefundTransferRes : PayLinkResponseBase
    {
        public string ActionCode { get; set; }
        public string RefundTransactionId { get; set; }
    }
}
