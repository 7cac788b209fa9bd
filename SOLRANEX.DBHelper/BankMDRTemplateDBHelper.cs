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

        /// <summary>
        /// Adds the bank's MDR template, or changes it where its id is set; returns its id
        /// </summary>
        public static long SaveBankMDRTemplate(BankMDRTemplate bankMDRTemplate)
        {
            return bankMDRTemplate.Id = DataAccess.Save(bankMDRTemplate, "Id");
        }

        /// <summary>
        /// The MDR templates of the bank, of the terminal type and of a name holding the text, each when asked
        /// </summary>
        public static List<BankMDRTemplate> SearchBankMDRTemplates(long? bankId, int? terminalTypeId, string name)
        {
            return DataAccess.Query<BankMDRTemplate>("SELECT * FROM \"BankMDRTemplate\" WHERE (@bankId::bigint IS NULL OR \"BankId\" = @bankId::bigint) " +
                "AND (@terminalTypeId::int IS NULL OR \"TerminalTypeId\" = @terminalTypeId::int) AND (@name::text IS NULL OR \"Name\" ILIKE '%' || @name::text || '%') ORDER BY \"Id\"",
                new { bankId, terminalTypeId, name });
        }

    }
}
