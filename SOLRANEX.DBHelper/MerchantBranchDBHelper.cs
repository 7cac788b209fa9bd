using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class MerchantBranchDBHelper
    {
        public static MerchantBranch GetMerchantBranch(long branchId)
        {
            return DataAccess.QueryFirst<MerchantBranch>("SELECT * FROM \"MerchantBranch\" WHERE \"Id\" = @branchId", new { branchId });
        }
    }
}
