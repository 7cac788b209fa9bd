/*
 * Loads every parameter list value in one query, grouped by parameter and, within each parameter,
 * ordered by Id.
 */
using Common.DbPropertyLayer;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class ParamterListValuesDBHelper
    {
        public static List<ParamterListValue> GetAllParamterListValues()
        {
            return DataAccess.Query<ParamterListValue>("SELECT * FROM \"ParamterListValue\" ORDER BY \"ParameterId\", \"Id\"");
        }
    }
}
