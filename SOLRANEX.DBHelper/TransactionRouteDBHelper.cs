using Common.Message.TransactionRouteMessages;
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class TransactionRouteDBHelper
    {
        /// <summary>
        /// The routes of the BIN at the bank; routes are kept per bank, so the merchant does not narrow them
        /// </summary>
        public static List<TransactionRoute> GetTransactionRoutes(string bin, long? bankId, int merchantRefId)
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

        public static void DeleteTransactionRoute(long id)
        {
            DataAccess.Execute("DELETE FROM \"TransactionRoute\" WHERE \"Id\" = @id", new { id });
        }

        public static List<TransactionRoute> GetAllRoutes()
        {
            return DataAccess.Query<TransactionRoute>("SELECT * FROM \"TransactionRoute\" ORDER BY \"Id\"");
        }

        public static TransactionRoute GetTransactionRoute(long id)
        {
            return DataAccess.QueryFirst<TransactionRoute>("SELECT * FROM \"TransactionRoute\" WHERE \"Id\" = @id", new { id });
        }

        /// <summary>
        /// The routes of the bank, host and BIN asked (each may be left out), with the bank's code and name and the host's name;
        /// one page of them, each row carrying the count of all found
        /// </summary>
        public static List<TransactionRouteDetails> SearchRoutes(SearchTransactionRouteReq request)
        {
            return DataAccess.Query<TransactionRouteDetails>(
                "SELECT r.*, b.\"Code\" AS \"BankCode\", b.\"Name\" AS \"BankName\", h.\"HostName\", count(*) OVER ()::int AS \"TotalCount\" " +
                "FROM \"TransactionRoute\" r LEFT JOIN \"Bank\" b ON b.\"Id\" = r.\"BankId\" LEFT JOIN \"Host\" h ON h.\"HostRefId\" = r.\"HostRefId\" " +
                "WHERE (@bankId::bigint IS NULL OR r.\"BankId\" = @bankId::bigint) AND (@hostRefId::int IS NULL OR r.\"HostRefId\" = @hostRefId::int) " +
                "AND (@bin::text IS NULL OR r.\"Bin\" LIKE @bin::text || '%') ORDER BY r.\"Id\" OFFSET @start LIMIT @length::int",
                new { bankId = request.BankId, hostRefId = request.HostRefId, bin = request.Bin, start = request.DisplayStart, length = request.DisplayLength > 0 ? request.DisplayLength : (int?)null });
        }
    }
}
