/*
 * Registration result returning a user name and a merchant id as strings, both null until set.
 */
using System;
using System.Collections.Generic;
using Common.Message.CubeMessages.PayLink;

namespace Common.Message.MoMoPayManagement
{
    public class AccountRegisterRes : PayLinkResponseBase
    {
        public string UserName { get; set; }
        public string MerchantId { get; set; }
    }
}
