using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    /// <summary>
    /// The mVisa accounts: a bank's account ids are its BIN, a range (00-49 for merchants and terminals, 50-99 one per aggregator) and a sequence
    /// </summary>
    public static class mVisaAccountDBHelper
    {
        private const int AggregatorRangeStart = 50;

        /// <summary>
        /// The bank's aggregator account of the highest range and sequence
        /// </summary>
        public static mVisaAccount GetLastmVisaAccountAggregatorByBank(long bankId)
        {
            return DataAccess.QueryFirst<mVisaAccount>("SELECT * FROM \"mVisaAccount\" WHERE \"BankId\" = @bankId AND \"mVisaRange\" >= @start " +
                "ORDER BY \"mVisaRange\" DESC, \"mVisaSequence\" DESC LIMIT 1", new { bankId, start = AggregatorRangeStart });
        }

        /// <summary>
        /// The bank's account of the highest sequence in the range
        /// </summary>
        public static mVisaAccount GetLastmVisaAccountAggregatorByBankAndmVisaRange(long bankId, int nextRange)
        {
            return DataAccess.QueryFirst<mVisaAccount>("SELECT * FROM \"mVisaAccount\" WHERE \"BankId\" = @bankId AND \"mVisaRange\" = @nextRange " +
                "ORDER BY \"mVisaSequence\" DESC LIMIT 1", new { bankId, nextRange });
        }

        /// <summary>
        /// The bank's account of the highest range and sequence below the aggregator ranges
        /// </summary>
        public static mVisaAccount GetLastmVisaAccountByBank(long bankId)
        {
            return DataAccess.QueryFirst<mVisaAccount>("SELECT * FROM \"mVisaAccount\" WHERE \"BankId\" = @bankId AND \"mVisaRange\" < @start " +
                "ORDER BY \"mVisaRange\" DESC, \"mVisaSequence\" DESC LIMIT 1", new { bankId, start = AggregatorRangeStart });
        }

        public static mVisaAccount GetmVisaAccount(long id)
        {
            return DataAccess.QueryFirst<mVisaAccount>("SELECT * FROM \"mVisaAccount\" WHERE \"Id\" = @id", new { id });
        }

        public static mVisaAccount GetmVisaAccountByMerchantRefIdAndTerminalNodeId(int merchantRefId, long nodeId)
        {
            return DataAccess.QueryFirst<mVisaAccount>("SELECT * FROM \"mVisaAccount\" WHERE \"MerchantRefId\" = @merchantRefId AND \"TerminalNodeId\" = @nodeId ORDER BY \"Id\" LIMIT 1",
                new { merchantRefId, nodeId });
        }

        /// <summary>
        /// A free (temporary) account of the bank to use again: of the range given, else of the aggregator ranges or of those below them
        /// </summary>
        public static mVisaAccount GetTempByBank(long bankId, bool isAggregator = false, int? nextRange = null)
        {
            return DataAccess.QueryFirst<mVisaAccount>("SELECT * FROM \"mVisaAccount\" WHERE \"BankId\" = @bankId AND \"IsTemp\" AND " +
                "(CASE WHEN @nextRange::int IS NOT NULL THEN \"mVisaRange\" = @nextRange::int WHEN @isAggregator THEN \"mVisaRange\" >= @start ELSE \"mVisaRange\" < @start END) " +
                "ORDER BY \"Id\" LIMIT 1", new { bankId, isAggregator, nextRange, start = AggregatorRangeStart });
        }

        /// <summary>
        /// Whether an account has the (encrypted) account id
        /// </summary>
        public static bool IsFoundmVisaAccount(string accountIdEncrypted)
        {
            return DataAccess.QueryFirst<bool>("SELECT EXISTS (SELECT 1 FROM \"mVisaAccount\" WHERE \"AccountId\" = @accountIdEncrypted)", new { accountIdEncrypted });
        }

        /// <summary>
        /// Adds the account, or updates it where it has an id; returns its id
        /// </summary>
        public static long SavemVisaAccount(mVisaAccount account)
        {
            return account.Id = DataAccess.Save(account, "Id");
        }
        /// <summary>
        /// The mVisa account of the (encrypted) account id
        /// </summary>
        public static mVisaAccount GetmVisaAccountSelectByAccountId(string accountId)
        {
            return DataAccess.QueryFirst<mVisaAccount>("SELECT * FROM \"mVisaAccount\" WHERE \"AccountId\" = @accountId", new { accountId });
        }

    }
}
