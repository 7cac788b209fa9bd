/*
 * Reply to a transfer after delivery, returning one ReferenceId string that is null when unset.
 */
using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.MoMoPayManagement
{
    public class MomoPayTransferAfterDeliveryServiceRes : PayLinkResponseBase
    {
        public string ReferenceId { get; set; }
    }
}
