/*
 * Response carrying SearchMerchantBranch rows for a branch search; MerchantBranches is null unless
 * a handler fills it.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class SearchMerchantBranchRes : TransformResponseBase
    {
        public List<SearchMerchantBranch> MerchantBranches { get; set; }
    }
}
