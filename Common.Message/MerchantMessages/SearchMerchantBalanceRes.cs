/*
 * Response message returning a list of MerchantBalance records with a separately set integer
 * TotalCount.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class SearchMerchantBalanceRes : TransformResponseBase
    {
        public List<MerchantBalance> MerchantBalances { get; set; }
        public int TotalCount { get; set; }
    }
}
