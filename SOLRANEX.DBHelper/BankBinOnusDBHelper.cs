/*
 * Lists all BankBinOnus rows belonging to one bank, sorted by Bin, through a single parameterised
 * DataAccess query.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class BankBinOnusDBHelper
    {
        public static List<BankBinOnus> GetBankOnusBinByBankId(long bankId)
        {
            return DataAccess.Query<BankBinOnus>("SELECT * FROM \"BankBinOnus\" WHERE \"BankId\" = @bankId ORDER BY \"Bin\"", new { bankId });
        }
    }
}
