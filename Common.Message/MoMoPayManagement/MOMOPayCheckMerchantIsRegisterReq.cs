/*
 * Carries a single MobileNumber to look up, on top of PayLinkRequestBase.
 */
using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.MoMoPayManagement
{
    public class MOMOPayCheckMerchantIsRegisterReq : PayLinkRequestBase
    {
        public string MobileNumber { get; set; }
    }
}
