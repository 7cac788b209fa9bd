/*
 * Response message that returns two independent lists, MerchantMDR rows and Merchant records,
 * alongside the inherited response fields.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class FetchAllMerchantRes : TransformResponseBase
    {
        public List<MerchantMDR> MerchantMDRListData { get; set; }
        public List<Merchant> Merchants { get; set; }
    }
}
