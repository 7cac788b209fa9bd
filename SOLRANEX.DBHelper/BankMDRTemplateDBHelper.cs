using Common.DbPropertyLayer;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class BankMDRTemplateDBHelper
    {
        public static BankMDRTemplate GetBankMDRTemplate(int id, long bankId)
        {
            return DataAccess.QueryFirst<BankMDRTemplate>("SELECT * FROM \"BankMDRTemplate\" WHERE \"Id\" = @id AND \"BankId\" = @bankId", new { id, bankId });
        }

    }
}
