/*
 * Response message carrying a list of MerchantBranch records on top of the inherited response
 * base.
 */
using Common.DbPropertyLayer;
using Framework.Definitions.Transform;
using System.Collections.Generic;

namespace Common.Message.MerchantMessages
{
    public class FetchAllMerchantBranchRes : TransformResponseBase
    {
        public List<MerchantBranch> MerchantBranches { get; set; }
    }
}
