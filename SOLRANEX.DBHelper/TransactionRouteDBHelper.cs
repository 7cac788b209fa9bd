using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class TransactionRouteDBHelper
    {
        /// <summary>
        /// The routes of the BIN at the bank; routes are kept per bank, so the merchant does not narrow them
        /// </summary>
        public static List<TransactionRoute> GetTransactionRoutes(string bin, long bankId, int merchantRefId)
        {
            return DataAccess.Query<TransactionRoute>("SELECT * FROM \"TransactionRoute\" WHERE \"Bin\" = @bin AND \"BankId\" = @bankId ORDER BY \"Id\"", new { bin, bankId });
        }

        public static long SaveTransactionRoute(TransactionRoute route)
        {
            return route.Id = DataAccess.Save(route, "Id");
        }

        /// <summary>
        /// Removes the bank's routes to the host
        /// </summary>
        public static void DeleteTransactionRoute(long bankId, int hostRefId)
        {
            DataAccess.Execute("DELETE FROM \"TransactionRoute\" WHERE \"BankId\" = @bankId AND \"HostRefId\" = @hostRefId", new { bankId, hostRefId });
        }
    }
}
