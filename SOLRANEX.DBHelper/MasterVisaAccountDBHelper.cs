/*
 * Reads a single MasterVisaAccount row by its Id; it has no other reads or writes.
 */
using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class MasterVisaAccountDBHelper
    {
        public static MasterVisaAccount GetMasterVisaAccount(long id)
        {
            return DataAccess.QueryFirst<MasterVisaAccount>("SELECT * FROM \"MasterVisaAccount\" WHERE \"Id\" = @id", new { id });
        }
    }
}
