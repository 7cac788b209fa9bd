/*
 * Plain view model for one MPGS account record, carried in lists by FetchMerchantRes and
 * SaveMerchantReq. It holds bank ids, merchant reference data, URL, user name and password
 * strings, and IsDeleted and IsSubMerchant flags.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class MPGSAccountVM
    {
        public long BankHostId { get; set; }
        public bool IsDeleted { get; set; }
        public int Id { get; set; }
        public string MerchantName { get; set; }
        public int MerchantRefId { get; set; }
        public string Password { get; set; }
        public string URL { get; set; }
        public string UserName { get; set; }
        public long BankId { get; set; }
        public bool IsSubMerchant { get; set; }
    }
}
