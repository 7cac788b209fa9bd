using System;
using System.Collections.Generic;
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

        /// <summary>
        /// Adds the bank, or changes it where its id is set (its insertion date and settlement cycle kept, and its logo where none is given); returns its id
        /// </summary>
        public static long SaveBank(Bank requestBank)
        {
            return requestBank.Id = requestBank.Logo == null
                ? DataAccess.Save(requestBank, "Id", "InsertionDate", "LastSettCycleDate", "LastSettCycleNum", "Logo")
                : DataAccess.Save(requestBank, "Id", "InsertionDate", "LastSettCycleDate", "LastSettCycleNum");
        }

        public static List<Bank> GetAllBanks()
        {
            return DataAccess.Query<Bank>("SELECT * FROM \"Bank\" ORDER BY \"Id\"");
        }

        /// <summary>
        /// The banks of a code or a name holding the text and of the state asked, each when asked
        /// </summary>
        public static List<Bank> SearchBanks(string code, string name, bool? isActive)
        {
            return DataAccess.Query<Bank>("SELECT * FROM \"Bank\" WHERE (@code::text IS NULL OR \"Code\" ILIKE '%' || @code::text || '%') " +
                "AND (@name::text IS NULL OR \"Name\" ILIKE '%' || @name::text || '%') AND (@isActive::boolean IS NULL OR \"IsActive\" = @isActive::boolean) ORDER BY \"Id\"",
                new { code, name, isActive });
        }

        /// <summary>
        /// The banks that have a data transfer file (DTF) destination
        /// </summary>
        public static List<Bank> GetBanksWithDataTransferFile()
        {
            return DataAccess.Query<Bank>("SELECT b.* FROM \"Bank\" b WHERE EXISTS (SELECT 1 FROM \"DataTransferFile\" d WHERE d.\"BankId\" = b.\"Id\") ORDER BY b.\"Id\"");
        }

        /// <summary>
        /// Adds the bank's configuration, or changes it where its id is set; returns its id
        /// </summary>
        public static long SaveBankConfiguration(BankConfiguration bankConfiguration)
        {
            return bankConfiguration.Id = DataAccess.Save(bankConfiguration, "Id");
        }

    }
}
