using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.MoMoPayManagement
{
    /// <summary>
    /// The account (user name: the MoMo Pay number) of a merchant whose number MoMo Pay authorized (MoMoPayRegister)
    /// </summary>
    public class AccountRegisterReq : PayLinkRequestBase
    {
        public string ReferenceId { get; set; }
        public string Password { get; set; }
        public string ConfirmPassword { get; set; }
        public string FullName { get; set; }
        public string Email { get; set; }
    }
}
