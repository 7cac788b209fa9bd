/*
 * Adds merchant and sub-merchant ids and names to ExternalRequestBase. merchantId is a nullable
 * long, while subMerchantId is a string.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.RENMETECTouchPoints
{
    public class SharedReq : ExternalRequestBase
    {
        public long? merchantId { get; set; }
        public string merchantName { get; set; }
        public string subMerchantId { get; set; }
        public string subMerchantName { get; set; }
    }
}
