/*
 * Plain view model for one MiGS account record, carried in lists by FetchMerchantRes and
 * SaveMerchantReq. It holds five AMA-prefixed string settings, bank and merchant ids, and an
 * IsDeleted flag.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class MiGSAccountVM
    {
        public string AMAAccessCode { get; set; }
        public string AMAMerchantId { get; set; }
        public string AMAPassword { get; set; }
        public string AMASecretHashKey { get; set; }
        public string AMAUser { get; set; }
        public long BankHostId { get; set; }
        public bool IsDeleted { get; set; }
        public int Id { get; set; }
        public int MerchantRefId { get; set; }
        public long BankId { get; set; }
    }
}
