/*
 * Reads a table parameter's column definitions, ordered by column id and then by row id so that
 * ties keep a stable order.
 */
using Common.DbPropertyLayer;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class DefinedTableDBHelper
    {
        /// <summary>
        /// The columns of the table parameter
        /// </summary>
        public static List<DefinedTable> GetAllDefinedTables(int parameterId)
        {
            return DataAccess.Query<DefinedTable>("SELECT * FROM \"DefinedTable\" WHERE \"ParameterId\" = @parameterId ORDER BY \"ColId\", \"Id\"", new { parameterId });
        }
    }
}
