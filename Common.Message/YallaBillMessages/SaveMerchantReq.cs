/*
 * Request to save a merchant: its name, id, address, bank account name, category and state, with
 * the contact phone, email, full name and user name that go with it.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.YallaBill;
using System;
using System.Collections.Generic;

namespace Common.Message.YallaBillMessages
{
    public class SaveMerchantReq : YallaBillRequestBase
    {
        public string Address1 { get; set; }
        public string BankAccName { get; set; }
        public int CategoryCodeId { get; set; }
        public string ContactPersonPhone { get; set; }
        public string Email { get; set; }
        public string FullName { get; set; }
        public decimal MerchantId { get; set; }
        public string MerchantName { get; set; }
        public int StateId { get; set; }
        public string UserName { get; set; }
    }
}
