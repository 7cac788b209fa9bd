/*
 * Order data with string amount and currency, id, status and SubMerchant, used by the auth and 3DS
 * requests and by MPGSRes.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class Order
    {
        public string amount { get; set; }
        public string currency { get; set; }
        public string id { get; set; }
        public string status { get; set; }
        public SubMerchant subMerchant { get; set; }
    }
}
