using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.MoMoPayManagement
{
    /// <summary>
    /// A MoMo Pay merchant's number, which MoMo Pay is asked to authorize (its callback reaches MoMoPayCallBackURL)
    /// </summary>
    public class MoMoPayRegisterReq : PayLinkRequestBase
    {
        public string MobileNumber { get; set; }
        public string BaseURL { get; set; }
        public string CallBackURL { get; set; }
        public string FBToken { get; set; }
    }
}
