/*
 * Lists merchants as MerchantAppMerchant entries, each flagged for whether it is an aggregator.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages.PayLink
{
    public class FetchAllMerchantRes : PayLinkResponseBase
    {
        public List<MerchantAppMerchant> Merchants { get; set; }
    }
}
