using Common.DbPropertyLayer;
using Common.Message.AppVersionMessages;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class ApplicationVersionsDBHelper
    {
        public static List<ApplicationVersion> GetAllApplicationVersionsByBank(long bankId)
        {
            return DataAccess.Query<ApplicationVersion>("SELECT * FROM \"ApplicationVersion\" WHERE \"BankId\" = @bankId ORDER BY \"Id\"", new { bankId });
        }

        public static ApplicationVersion GetApplicationVersion(int id)
        {
            return DataAccess.QueryFirst<ApplicationVersion>("SELECT * FROM \"ApplicationVersion\" WHERE \"Id\" = @id", new { id });
        }

        /// <summary>
        /// The bank's version of the number for the terminal type, else none
        /// </summary>
        public static ApplicationVersion GetApplicationVersion(long bankId, int terminalTypeId, string versionNo)
        {
            return DataAccess.QueryFirst<ApplicationVersion>("SELECT * FROM \"ApplicationVersion\" WHERE \"BankId\" = @bankId AND \"TerminalType_Id\" = @terminalTypeId AND \"VersionNo\" = @versionNo ORDER BY \"Id\" LIMIT 1",
                new { bankId, terminalTypeId, versionNo });
        }

        /// <summary>
        /// Adds the version, or changes it where its id is set; returns its id
        /// </summary>
        public static int SaveApplicationVersion(ApplicationVersion applicationVersion)
        {
            return applicationVersion.Id = (int)DataAccess.Save(applicationVersion, "Id");
        }

        /// <summary>
        /// The versions of the bank, the terminal type and a number starting with the text asked (each may be left out), with the bank's name;
        /// one page of them, each row carrying the count of all found
        /// </summary>
        public static List<AppVersionDetails> SearchApplicationVersions(SearchAppVersionReq request)
        {
            return DataAccess.Query<AppVersionDetails>(
                "SELECT v.*, b.\"Name\" AS \"BankName\", count(*) OVER ()::int AS \"TotalCount\" FROM \"ApplicationVersion\" v LEFT JOIN \"Bank\" b ON b.\"Id\" = v.\"BankId\" " +
                "WHERE (@bankId::bigint IS NULL OR v.\"BankId\" = @bankId::bigint) AND (@terminalTypeId::int IS NULL OR v.\"TerminalType_Id\" = @terminalTypeId::int) " +
                "AND (@versionNo::text IS NULL OR v.\"VersionNo\" LIKE @versionNo::text || '%') ORDER BY v.\"Id\" OFFSET @start LIMIT @length::int",
                new { bankId = request.BankId, terminalTypeId = request.TerminalTypeId, versionNo = request.VersionNo, start = request.DisplayStart, length = request.DisplayLength > 0 ? request.DisplayLength : (int?)null });
        }
    }
}
