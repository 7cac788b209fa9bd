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

        /// <summary>
        /// Adds the branch, or changes it where its id is set; returns its id
        /// </summary>
        public static long SaveMerchantBranch(MerchantBranch merchantBranch)
        {
            return DataAccess.Save(merchantBranch, "Id");
        }

        /// <summary>
        /// The branches (not deleted) with their merchant's name, of the merchant and of a name holding the text, each when asked
        /// </summary>
        public static List<SearchMerchantBranch> SearchMerchantBranch(int? merchantRefId, string name)
        {
            return DataAccess.Query<SearchMerchantBranch>("SELECT b.\"Id\", b.\"Code\", b.\"Name\", b.\"MerchantRefId\", b.\"IsDeleted\", m.\"MerchantName\" FROM \"MerchantBranch\" b JOIN \"Merchant\" m ON m.\"MerchantRefId\" = b.\"MerchantRefId\" " +
                "WHERE NOT b.\"IsDeleted\" AND (@merchantRefId::int IS NULL OR b.\"MerchantRefId\" = @merchantRefId::int) AND (@name::text IS NULL OR b.\"Name\" ILIKE '%' || @name::text || '%') ORDER BY b.\"Id\"",
                new { merchantRefId, name });
        }
    }
}
