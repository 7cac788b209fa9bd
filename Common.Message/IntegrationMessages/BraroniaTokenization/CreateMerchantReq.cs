/*
 * Plain request with no shared base for creating a merchant: active flag, numeric currency, a
 * secret key, MID, name and TID.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.BraroniaTokenization
{
    public class CreateMerchantReq
    {
        public bool Active { get; set; }
        public int Currency { get; set; }
        public string GtSecretKey { get; set; }
        public string MID { get; set; }
        public string Name { get; set; }
        public string TID { get; set; }
    }
}
