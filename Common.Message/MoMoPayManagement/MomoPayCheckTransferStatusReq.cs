/*
 * Asks for a transfer's status by transaction id alone, on top of PayLinkRequestBase.
 */
using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.MoMoPayManagement
{
    public class MomoPayCheckTransferStatusReq : PayLinkRequestBase
    {
        public long TransactionId { get; set; }
    }
}
