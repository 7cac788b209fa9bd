/*
 * Reads a bank's most recent NPS settlement and saves settlements, putting the id returned by
 * DataAccess.Save back on the passed object.
 */
using System;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class NPSSettlementDBHelper
    {
        /// <summary>
        /// The bank's latest NPS settlement
        /// </summary>
        public static NPSSettlement GetNPSSettlementGetLastPerBank(long bankId)
        {
            // Newest means the highest Id, not a date column.
            return DataAccess.QueryFirst<NPSSettlement>("SELECT * FROM \"NPSSettlement\" WHERE \"BankId\" = @bankId ORDER BY \"Id\" DESC LIMIT 1", new { bankId });
        }
        public static void SaveNPSSettlement(NPSSettlement settlement)
        {
            settlement.Id = DataAccess.Save(settlement, "Id");
        }

    }
}
