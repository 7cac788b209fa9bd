using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// Changes a kept card of the customer: its name, expiry (yyMM), whether it is the default, or deletes it
    /// </summary>
    public class UpdateTokenReq : PayLinkRequestBase
    {
        public string TokenCustomerId { get; set; }
        public string TokenCard { get; set; }
        public string CardAliasName { get; set; }
        public string DateExpiration { get; set; }
        public bool IsDefault { get; set; }
        public bool IsDeleted { get; set; }
    }
}
