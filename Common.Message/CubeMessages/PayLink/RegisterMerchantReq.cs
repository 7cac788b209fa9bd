using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// A new merchant that the signed-in user registers for the bank to approve
    /// </summary>
    public class RegisterMerchantReq : PayLinkRequestBase
    {
        public string MerchantName { get; set; }
        public string FullName { get; set; }
        public int CategoryCodeId { get; set; }
        public long StateId { get; set; }
        public string Address1 { get; set; }
        public string ContactPersonPhone { get; set; }
        public string BankAccName { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
    }
}
