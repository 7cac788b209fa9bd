using System;
using System.Collections.Generic;

namespace Common.Message.MoMoPayManagement
{
    /// <summary>
    /// What MoMo Pay posts to the callback address once the merchant authorized a request (bc-authorize)
    /// </summary>
    public class MoMoPayCallBackReq
    {
        public string auth_req_id { get; set; }
    }
}
