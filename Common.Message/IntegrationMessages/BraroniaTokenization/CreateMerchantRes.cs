/*
 * Answer to merchant creation: generated API and secret keys, ids, and a Success flag that reads
 * false when unset.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.BraroniaTokenization
{
    public class CreateMerchantRes
    {
        public string ApiKey { get; set; }
        public string Id { get; set; }
        public string OperatorId { get; set; }
        public string SecretKey { get; set; }
        public bool Success { get; set; }
    }
}
