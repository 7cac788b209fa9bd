/*
 * Merchant search result: the matched Merchant list plus a separate TotalCount, which nothing here
 * ties to the list's length.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class SearchMerchantRes : TransformResponseBase
    {
        public List<Merchant> Merchants { get; set; }
        public int TotalCount { get; set; }
    }
}
