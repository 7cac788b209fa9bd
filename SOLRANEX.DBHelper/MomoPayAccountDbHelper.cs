/*
 * Reads MoMo Pay account rows, either one by its id or those flagged master, delivery or logistic
 * fees for a bank's merchants.
 */
using System.Collections.Generic;
using System;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class MomoPayAccountDbHelper
    {
        public static MomoPayAccount GetMomoPayAccount(long momoPayAccountId)
        {
            return DataAccess.QueryFirst<MomoPayAccount>("SELECT * FROM \"MomoPayAccount\" WHERE \"Id\" = @momoPayAccountId", new { momoPayAccountId });
        }
        /// <summary>
        /// The MoMo Pay accounts of the bank's merchants that are its master, delivery or logistic-fees account
        /// </summary>
        public static List<MomoPayAccount> solranex_GetIsMasterOrIsDeliveryOrIsLogisticFeesMerchantsInBank(long bankId)
        {
            // The join runs through Merchant.MomoPayAccountId, so an account comes back once for
            // each non-deleted merchant of the bank that points at it; any one of the three flags
            // is enough.
            return DataAccess.Query<MomoPayAccount>("SELECT a.* FROM \"MomoPayAccount\" a JOIN \"Merchant\" m ON m.\"MomoPayAccountId\" = a.\"Id\" WHERE m.\"BankId\" = @bankId AND NOT m.\"IsDeleted\" " +
                "AND (a.\"IsMaster\" OR a.\"IsDelivery\" OR a.\"IsLogisticFees\")", new { bankId });
        }

    }
}
