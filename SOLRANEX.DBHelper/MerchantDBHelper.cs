using System;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class MerchantDBHelper
    {
        /// <summary>
        /// The merchant that collects the bank's commission
        /// </summary>
        public static Merchant GetBankCommissionMerchant(long bankId)
        {
            return DataAccess.QueryFirst<Merchant>("SELECT * FROM \"Merchant\" WHERE \"BankId\" = @bankId AND \"IsBankCommissionMerchant\" LIMIT 1", new { bankId });
        }

        public static Merchant GetMerchant(long merchantRefId, bool isActiveOnly = false)
        {
            return DataAccess.QueryFirst<Merchant>("SELECT * FROM \"Merchant\" WHERE \"MerchantRefId\" = @merchantRefId", new { merchantRefId });
        }

        public static Merchant GetMerchantByMerchantId(decimal merchantId, bool isActiveOnly = false)
        {
            return DataAccess.QueryFirst<Merchant>("SELECT * FROM \"Merchant\" WHERE \"MerchantId\" = @merchantId", new { merchantId });
        }
        /// <summary>
        /// The merchant's own ref id and those of the merchants under it, comma-separated
        /// </summary>
        public static string GetChildMerchantIds(int merchantRefId)
        {
            return string.Join(",", DataAccess.Query<int>(
                "SELECT \"MerchantRefId\" FROM \"Merchant\" WHERE \"MerchantRefId\" = @merchantRefId OR \"MerchantParentId\" = @merchantRefId ORDER BY \"MerchantRefId\"",
                new { merchantRefId }));
        }

    }
}
