/*
 * Reads and saves fee records, filtered by bank and by whether they are system fees; a null bank
 * id matches any bank.
 */
using Common.Message.TransactionMessages;
using System;
using System.Collections.Generic;

namespace SOLRANEX.DBHelper
{
    public static class FeesDBHelper
    {
        public static FeesViewModel GetFees(int id, long? bankId, bool isSystem)
        {
            return DataAccess.QueryFirst<FeesViewModel>("SELECT * FROM \"Fees\" WHERE \"Id\" = @id AND (@bankId::bigint IS NULL OR \"BankId\" = @bankId::bigint) AND \"IsSystem\" = @isSystem", new { id, bankId, isSystem });
        }

        public static List<FeesViewModel> GetFeesByBankId(long? bankId, int? typeId, bool isSystem = true)
        {
            // A null or zero typeId skips the type filter; isSystem defaults to true.
            return DataAccess.Query<FeesViewModel>("SELECT * FROM \"Fees\" WHERE (@bankId::bigint IS NULL OR \"BankId\" = @bankId::bigint) AND (COALESCE(@typeId::int, 0) = 0 OR \"TypeId\" = @typeId) AND \"IsSystem\" = @isSystem ORDER BY \"Id\"", new { bankId, typeId, isSystem });
        }

        public static int SaveFees(FeesViewModel fees)
        {
            // Updates when Id is above zero, else inserts; the id is narrowed to int and is not
            // written back to fees.
            return (int)DataAccess.Save(fees, "Id");
        }

    }
}
