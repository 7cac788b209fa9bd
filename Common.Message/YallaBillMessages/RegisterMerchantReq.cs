/*
 * Request derived from an extended request base, carrying a merchant's name, address, contact
 * phone, email, bank account name, category and state ids, an IsSubMerchant flag, and maker and
 * user names. CategoryCodeId and StateId are non-nullable, so they read 0 when not set.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.YallaBill;
using System;
using System.Collections.Generic;

namespace Common.Message.YallaBillMessages
{
    public class RegisterMerchantReq : YallaBillExtRequestBase
    {
        public string Address1 { get; set; }
        public string BankAccName { get; set; }
        public int CategoryCodeId { get; set; }
        public string ContactPersonPhone { get; set; }
        public string Email { get; set; }
        public string FullName { get; set; }
        public bool IsSubMerchant { get; set; }
        public string MakerUserName { get; set; }
        public string MerchantName { get; set; }
        public long StateId { get; set; }
        public string UserName { get; set; }
    }
}
