using System.Collections.Generic;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class DataTransferFileDbHelper
    {
        public static DataTransferFile GetDataTransferFileByBankId(long bankId)
        {
            return DataAccess.QueryFirst<DataTransferFile>("SELECT * FROM \"DataTransferFile\" WHERE \"BankId\" = @bankId", new { bankId });
        }
    }
}
