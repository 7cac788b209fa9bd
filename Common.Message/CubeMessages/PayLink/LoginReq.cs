using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// A merchant user signs in to the merchant app (it names no merchant or terminal yet)
    /// </summary>
    public class LoginReq : PayLinkRequestBase
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FBToken { get; set; }
    }
}
