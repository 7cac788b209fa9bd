/*
 * Looks up merchant info by a string ReferenceId, unlike the Guid references used by the transfer
 * checks.
 */
using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.MoMoPayManagement
{
    public class MoMoPayGetMerchantInfoReq : PayLinkRequestBase
    {
        public string ReferenceId { get; set; }
    }
}
