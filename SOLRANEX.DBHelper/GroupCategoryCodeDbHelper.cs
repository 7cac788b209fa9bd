using System;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class GroupCategoryCodeDbHelper
    {
        /// <summary>
        /// The bank's group entry of the merchant category code, if the code is in one of the bank's groups
        /// </summary>
        public static GroupCategoryCode GetGroupByBankIdAndCategoryCodeId(long bankId, long categoryCodeId)
        {
            return DataAccess.QueryFirst<GroupCategoryCode>("SELECT * FROM \"GroupCategoryCode\" WHERE \"BankId\" = @bankId AND \"CategoryCodeId\" = @categoryCodeId ORDER BY \"Id\" LIMIT 1", new { bankId, categoryCodeId });
        }
    }
}
