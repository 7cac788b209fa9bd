using System.Collections.Generic;
using System;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class MerchantDBHelper
    {
        /// <summary>
        /// The merchant that collects the bank's commission
        /// </summary>
        public static Merchant GetBankCommissionMerchant(long bankId)
        {
            return DataAccess.QueryFirst<Merchant>("SELECT * FROM \"Merchant\" WHERE \"BankId\" = @bankId AND \"IsBankCommissionMerchant\" LIMIT 1", new { bankId });
        }

        public static Merchant GetMerchant(long merchantRefId, bool isActiveOnly = false)
        {
            return DataAccess.QueryFirst<Merchant>("SELECT * FROM \"Merchant\" WHERE \"MerchantRefId\" = @merchantRefId", new { merchantRefId });
        }

        public static Merchant GetMerchantByMerchantId(decimal merchantId, bool isActiveOnly = false)
        {
            return DataAccess.QueryFirst<Merchant>("SELECT * FROM \"Merchant\" WHERE \"MerchantId\" = @merchantId", new { merchantId });
        }
        /// <summary>
        /// The merchant's own ref id and those of the merchants under it, comma-separated
        /// </summary>
        public static string GetChildMerchantIds(int merchantRefId)
        {
            return string.Join(",", DataAccess.Query<int>(
                "SELECT \"MerchantRefId\" FROM \"Merchant\" WHERE \"MerchantRefId\" = @merchantRefId OR \"MerchantParentId\" = @merchantRefId ORDER BY \"MerchantRefId\"",
                new { merchantRefId }));
        }
        /// <summary>
        /// The bank's merchant of the acquirer id
        /// </summary>
        public static Merchant GetMerchantByAcquirerId(string mAcqID, long bankId)
        {
            return DataAccess.QueryFirst<Merchant>("SELECT * FROM \"Merchant\" WHERE \"AcquirerId\" = @mAcqID AND \"BankId\" = @bankId ORDER BY \"MerchantRefId\" LIMIT 1", new { mAcqID, bankId });
        }

        /// <summary>
        /// The merchants the terminal serves, the primary one first
        /// </summary>
        public static List<Merchant> GetTerminalAllowedMerchants(long terminalNodeId)
        {
            return DataAccess.Query<Merchant>("SELECT m.* FROM \"Merchant\" m JOIN \"TerminalMerchant\" tm ON tm.\"MerchantRefId\" = m.\"MerchantRefId\" " +
                "WHERE tm.\"NodeId\" = @terminalNodeId ORDER BY tm.\"IsPrimary\" DESC, tm.\"Id\"", new { terminalNodeId });
        }
        /// <summary>
        /// The terminals the merchant (or its branch) is assigned to, of the type asked (each may be left out)
        /// </summary>
        public static List<Terminal> GetAssignedMerchantTerminals(int merchantRefId, int? terminalType, long? merchantBranchId)
        {
            return DataAccess.Query<Terminal>("SELECT t.* FROM \"Terminal\" t WHERE NOT t.\"IsDeleted\" AND (@terminalType::int IS NULL OR t.\"TerminalTypeId\" = @terminalType::int) " +
                "AND EXISTS (SELECT 1 FROM \"TerminalMerchant\" tm WHERE tm.\"NodeId\" = t.\"NodeId\" AND tm.\"MerchantRefId\" = @merchantRefId " +
                "AND (@merchantBranchId::bigint IS NULL OR tm.\"MerchantBranchId\" = @merchantBranchId::bigint)) ORDER BY t.\"NodeId\"", new { merchantRefId, terminalType, merchantBranchId });
        }

        /// <summary>
        /// The ref ids of the aggregator's child merchants that are aggregators, with its own, comma separated
        /// </summary>
        public static string GetChildMerchantAggregatorIds(int merchantRefId)
        {
            return string.Join(",", DataAccess.Query<int>(
                "SELECT \"MerchantRefId\" FROM \"Merchant\" WHERE \"MerchantRefId\" = @merchantRefId OR (\"MerchantParentId\" = @merchantRefId AND \"IsAggregator\") ORDER BY \"MerchantRefId\"",
                new { merchantRefId }));
        }

        public static Merchant GetMerchantByMerchantName(string merchantName, long bankId)
        {
            return DataAccess.QueryFirst<Merchant>("SELECT * FROM \"Merchant\" WHERE \"MerchantName\" = @merchantName AND \"BankId\" = @bankId", new { merchantName, bankId });
        }
        /// <summary>
        /// Sets whether the merchant is active; returns the number of merchants changed
        /// </summary>
        public static int UpdateMerchant(Merchant updatedMerchant)
        {
            return DataAccess.Execute("UPDATE \"Merchant\" SET \"IsActive\" = @IsActive WHERE \"MerchantRefId\" = @MerchantRefId", updatedMerchant);
        }

    }
}
