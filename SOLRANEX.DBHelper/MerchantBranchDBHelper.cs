using System.Collections.Generic;
using System;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class MerchantBranchDBHelper
    {
        public static SearchMerchantBranch GetMerchantBranch(long branchId)
        {
            return DataAccess.QueryFirst<SearchMerchantBranch>("SELECT * FROM \"MerchantBranch\" WHERE \"Id\" = @branchId", new { branchId });
        }
        /// <summary>
        /// The merchant's (not deleted) branch of the code or of the name
        /// </summary>
        public static MerchantBranch GetMerchantBranchByCodeOrName(long merchantRefId, string branchCode, string branchName)
        {
            return DataAccess.QueryFirst<MerchantBranch>("SELECT * FROM \"MerchantBranch\" WHERE \"MerchantRefId\" = @merchantRefId AND NOT \"IsDeleted\" " +
                "AND (\"Code\" = @branchCode OR \"Name\" = @branchName) ORDER BY \"Id\" LIMIT 1", new { merchantRefId, branchCode, branchName });
        }

        /// <summary>
        /// The merchant's branches, the deleted ones too
        /// </summary>
        public static List<MerchantBranch> GetMerchantBranchesByMerchantRefId(int merchantRefId)
        {
            return DataAccess.Query<MerchantBranch>("SELECT * FROM \"MerchantBranch\" WHERE \"MerchantRefId\" = @merchantRefId ORDER BY \"Id\"", new { merchantRefId });
        }

    }
}
