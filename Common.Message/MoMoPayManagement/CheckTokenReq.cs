/*
 * Carries one Token string to be checked, on top of PayLinkRequestBase.
 */
using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.MoMoPayManagement
{
    public class CheckTokenReq : PayLinkRequestBase
    {
        public string Token { get; set; }
    }
}
