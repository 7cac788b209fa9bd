using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class CyberSourceAccountVM
    {
        public string KeyId { get; set; }
        public string MerchantId { get; set; }
        public string SecretKey { get; set; }
    }
}
