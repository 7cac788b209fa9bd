using System.Collections.Generic;
using Common.DbPropertyLayer;
using Common.Message.ConfParamaterMessages;

namespace SOLRANEX.DBHelper
{
    public static class ConfParameterDBHelper
    {
        /// <summary>
        /// The parameters of the name asked (all where none is), the bank's own before the system-wide ones, one page of them
        /// </summary>
        public static List<ConfParameter> SearchConfParameters(SearchConfParamReq request)
        {
            return DataAccess.Query<ConfParameter>(
                "SELECT * FROM \"ConfParameter\" WHERE (@key::text IS NULL OR \"ParamName\" = @key::text) AND (\"BankId\" = @bankId::bigint OR \"BankId\" IS NULL) " +
                "ORDER BY \"BankId\" NULLS LAST, \"ParamName\" OFFSET @start LIMIT @length::int",
                new { key = request.ParamKey, bankId = request.BankId, start = request.DisplayStart, length = request.DisplayLength > 0 ? request.DisplayLength : (int?)null });
        }

        public static ConfParameter GetConfParameter(int id)
        {
            return DataAccess.QueryFirst<ConfParameter>("SELECT * FROM \"ConfParameter\" WHERE \"Id\" = @id", new { id });
        }

        /// <summary>
        /// Inserts the parameter, or updates it where it has an id; returns the id
        /// </summary>
        public static int SaveConfParameter(ConfParameter parameter)
        {
            return (int)DataAccess.Save(parameter, "Id");
        }
    }
}
