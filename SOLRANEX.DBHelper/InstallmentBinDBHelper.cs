using Common.DbPropertyLayer;
using Common.Message.InstallmentBinMessages;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class InstallmentBinDBHelper
    {
        public static InstallmentBin GetInstallmentBin(long id)
        {
            return DataAccess.QueryFirst<InstallmentBin>("SELECT * FROM \"InstallmentBin\" WHERE \"Id\" = @id", new { id });
        }

        public static InstallmentBin GetInstallmentBinByBin(string bin, long bankId)
        {
            return DataAccess.QueryFirst<InstallmentBin>("SELECT * FROM \"InstallmentBin\" WHERE \"Bin\" = @bin AND \"BankId\" = @bankId ORDER BY \"Id\" LIMIT 1", new { bin, bankId });
        }

        /// <summary>
        /// Adds the installment BIN, or changes it where its id is set; returns its id
        /// </summary>
        public static long SaveInstallmentBin(InstallmentBin installmentBin)
        {
            return installmentBin.Id = DataAccess.Save(installmentBin, "Id");
        }

        public static void DeleteInstallmentBin(long id)
        {
            DataAccess.Execute("DELETE FROM \"InstallmentBin\" WHERE \"Id\" = @id", new { id });
        }

        /// <summary>
        /// The installment BINs of the bank and of a BIN starting with the digits asked (each may be left out), with the bank's name;
        /// one page of them, each row carrying the count of all found
        /// </summary>
        public static List<InstallmentBinDetails> SearchInstallmentBins(SearchInstallmentBinReq request)
        {
            return DataAccess.Query<InstallmentBinDetails>(
                "SELECT i.*, b.\"Name\" AS \"BankName\", count(*) OVER ()::int AS \"TotalCount\" FROM \"InstallmentBin\" i LEFT JOIN \"Bank\" b ON b.\"Id\" = i.\"BankId\" " +
                "WHERE (@bankId::bigint IS NULL OR i.\"BankId\" = @bankId::bigint) AND (@bin::text IS NULL OR i.\"Bin\" LIKE @bin::text || '%') ORDER BY i.\"Id\" OFFSET @start LIMIT @length::int",
                new { bankId = request.BankId, bin = request.Bin, start = request.DisplayStart, length = request.DisplayLength > 0 ? request.DisplayLength : (int?)null });
        }
    }
}
