using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    /// <summary>
    /// The merchant or one of its sub-merchants
    /// </summary>
    public class MerchantAppMerchant
    {
        public string MerchantId { get; set; }
        public string MerchantName { get; set; }
        public bool IsAggregator { get; set; }
    }
}
