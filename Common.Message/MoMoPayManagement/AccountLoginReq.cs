/*
 * Login request carrying a user name, a password and an FBToken, built on PayLinkRequestBase like
 * the other account messages.
 */
using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.MoMoPayManagement
{
    public class AccountLoginReq : PayLinkRequestBase
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string FBToken { get; set; }
    }
}
