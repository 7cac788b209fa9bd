/*
 * Reads UPG account data by its id. It also finds a merchant by joining the merchant's
 * UPGAccountId to the account row that holds a given UPG merchant id.
 */
using System;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class UPGAccountDataDBHelper
    {
        public static UPGAccountData GetUPGAccountData(long? upgAccountId)
        {
            return DataAccess.QueryFirst<UPGAccountData>("SELECT * FROM \"UPGAccountData\" WHERE \"Id\" = @upgAccountId", new { upgAccountId });
        }
        /// <summary>
        /// The merchant whose UPG account has the UPG merchant id
        /// </summary>
        public static Merchant GetMerchantByUPGMerchantId(string upgMerchantId)
        {
            // The column is cast to text so that it compares with the string argument.
            return DataAccess.QueryFirst<Merchant>("SELECT m.* FROM \"Merchant\" m JOIN \"UPGAccountData\" u ON u.\"Id\" = m.\"UPGAccountId\" WHERE u.\"UPGMerchantId\"::text = @upgMerchantId", new { upgMerchantId });
        }

    }
}
