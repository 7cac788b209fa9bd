/*
 * Status reply: a free-form Status string and an IsSettled flag that is false unless set.
 */
using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.MoMoPayManagement
{
    public class MomoPayCheckTransferStatusRes : PayLinkResponseBase
    {
        public string Status { get; set; }
        public bool IsSettled { get; set; }
    }
}
