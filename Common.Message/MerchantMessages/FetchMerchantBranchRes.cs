/*
 * Response message returning a single SearchMerchantBranch object rather than a list of branches.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class FetchMerchantBranchRes : TransformResponseBase
    {
        public SearchMerchantBranch MerchantBranch { get; set; }
    }
}
