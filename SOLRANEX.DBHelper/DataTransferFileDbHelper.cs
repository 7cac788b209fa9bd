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

        /// <summary>
        /// Adds the bank's data transfer file destination, or changes it where its id is set (its password kept where none is given); returns its id
        /// </summary>
        public static long SaveDataTransferFile(DataTransferFile dataTransferFile)
        {
            return dataTransferFile.Id = string.IsNullOrEmpty(dataTransferFile.SftpPassword)
                ? DataAccess.Save(dataTransferFile, "Id", "SftpPassword")
                : DataAccess.Save(dataTransferFile, "Id");
        }
    }
}
