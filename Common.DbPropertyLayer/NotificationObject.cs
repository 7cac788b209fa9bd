using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class NotificationObject
    {
        public string BankName { get; set; }
        public string FullName { get; set; }
        public decimal? MerchantId { get; set; }
        public string Password { get; set; }
        public string SystemName { get; set; }
        public string UserName { get; set; }
        public string UserRoleName { get; set; }
    }
}
