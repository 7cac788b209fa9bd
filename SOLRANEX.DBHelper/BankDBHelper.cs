using System;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class BankDBHelper
    {
        public static Bank GetBank(long? bankId)
        {
            return DataAccess.QueryFirst<Bank>("SELECT * FROM \"Bank\" WHERE \"Id\" = @bankId", new { bankId });
        }
        public static Bank GetBankByCode(string bankCode)
        {
            return DataAccess.QueryFirst<Bank>("SELECT * FROM \"Bank\" WHERE \"Code\" = @bankCode", new { bankCode });
        }

        public static Bank GetBankByName(string bankName)
        {
            return DataAccess.QueryFirst<Bank>("SELECT * FROM \"Bank\" WHERE \"Name\" = @bankName", new { bankName });
        }
        public static void SaveBank(Bank requestBank)
        {
            DataAccess.Save(requestBank, "Id");
        }

    }
}
