using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class ConfParamDBHelper
    {
        /// <summary>
        /// The bank's own parameter of the name, else none
        /// </summary>
        public static ConfParameter GetConfParameterByParamKey(long bankId, string paramKey)
        {
            return DataAccess.QueryFirst<ConfParameter>("SELECT * FROM \"ConfParameter\" WHERE \"BankId\" = @bankId AND \"ParamName\" = @paramKey", new { bankId, paramKey });
        }
    }
}
