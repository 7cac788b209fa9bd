using System.Linq;
using System.Data;
using Common.Message.MerchantMessages;
using System.Collections.Generic;
using System;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    /// <summary>
    /// Query helpers for the Merchant table. Merchants are linked two ways, to a parent by
    /// MerchantParentId and to an aggregator by AggregatorId, and the methods below differ in which
    /// link they follow.
    /// </summary>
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
            // With isActiveOnly false the IsActive test is skipped, so inactive merchants are
            // found too. Deleted ones are not filtered out by this query.
            return DataAccess.QueryFirst<Merchant>("SELECT * FROM \"Merchant\" WHERE \"MerchantRefId\" = @merchantRefId AND (NOT @isActiveOnly OR \"IsActive\")", new { merchantRefId, isActiveOnly });
        }

        /// <summary>
        /// The merchant of a reference that a message carries as text
        /// </summary>
        public static Merchant GetMerchant(string merchantRefId, bool isActiveOnly = false)
        {
            // long.Parse throws on null, on text that is not a whole number and on values past the
            // range of long. A malformed reference therefore fails here instead of finding no
            // merchant.
            return GetMerchant(long.Parse(merchantRefId), isActiveOnly);
        }

        /// <summary>
        /// The (not deleted) merchant of the MoMo Pay account
        /// </summary>
        public static Merchant GetMerchantByMoMoPayAccountId(long momoPayAccountId)
        {
            // When several merchants share the account, ordering by ref id fixes the pick: the
            // lowest ref id wins.
            return DataAccess.QueryFirst<Merchant>("SELECT * FROM \"Merchant\" WHERE \"MomoPayAccountId\" = @momoPayAccountId AND NOT \"IsDeleted\" ORDER BY \"MerchantRefId\" LIMIT 1", new { momoPayAccountId });
        }

        /// <summary>
        /// The (not deleted) MoMo Pay merchant whose MoMo Pay account is the mobile number
        /// </summary>
        public static Merchant GetMerchantByMoMoPayMobileNumber(string mobileNumber)
        {
            // The merchant must be flagged IsMoMoPay as well as linked to the account. When
            // several match, the lowest ref id wins.
            return DataAccess.QueryFirst<Merchant>("SELECT m.* FROM \"Merchant\" m JOIN \"MomoPayAccount\" a ON a.\"Id\" = m.\"MomoPayAccountId\" " +
                "WHERE a.\"MomoPayMobileNumber\" = @mobileNumber AND m.\"IsMoMoPay\" AND NOT m.\"IsDeleted\" ORDER BY m.\"MerchantRefId\" LIMIT 1", new { mobileNumber });
        }

        public static Merchant GetMerchantByMerchantId(decimal merchantId, bool isActiveOnly = false)
        {
            // Same active filter as GetMerchant, but the match is on MerchantId, not on the ref
            // id.
            return DataAccess.QueryFirst<Merchant>("SELECT * FROM \"Merchant\" WHERE \"MerchantId\" = @merchantId AND (NOT @isActiveOnly OR \"IsActive\")", new { merchantId, isActiveOnly });
        }
        /// <summary>
        /// The merchant's own ref id and those of the merchants under it, comma-separated
        /// </summary>
        public static string GetChildMerchantIds(decimal merchantRefId)
        {
            // Only direct children are found, not their children. The merchant itself is listed
            // when it exists: merchant 5 with children 7 and 9 gives "5,7,9". An id that no row
            // matches gives an empty string.
            return string.Join(",", DataAccess.Query<int>(
                "SELECT \"MerchantRefId\" FROM \"Merchant\" WHERE \"MerchantRefId\" = @merchantRefId OR \"MerchantParentId\" = @merchantRefId ORDER BY \"MerchantRefId\"",
                new { merchantRefId }));
        }
        /// <summary>
        /// The bank's merchant of the acquirer id
        /// </summary>
        public static Merchant GetMerchantByAcquirerId(string mAcqID, long bankId)
        {
            // When several of the bank's merchants share the acquirer id, the lowest ref id is
            // returned.
            return DataAccess.QueryFirst<Merchant>("SELECT * FROM \"Merchant\" WHERE \"AcquirerId\" = @mAcqID AND \"BankId\" = @bankId ORDER BY \"MerchantRefId\" LIMIT 1", new { mAcqID, bankId });
        }

        /// <summary>
        /// The merchants the terminal serves, the primary one first
        /// </summary>
        public static List<Merchant> GetTerminalAllowedMerchants(long terminalNodeId)
        {
            // Under DESC PostgreSQL puts true before false, so the primary link comes first and
            // the rest follow in link order. A merchant linked to the terminal by two rows appears
            // twice.
            return DataAccess.Query<Merchant>("SELECT m.* FROM \"Merchant\" m JOIN \"TerminalMerchant\" tm ON tm.\"MerchantRefId\" = m.\"MerchantRefId\" " +
                "WHERE tm.\"NodeId\" = @terminalNodeId ORDER BY tm.\"IsPrimary\" DESC, tm.\"Id\"", new { terminalNodeId });
        }
        /// <summary>
        /// The terminals the merchant (or its branch) is assigned to, of the type asked (each may be left out)
        /// </summary>
        public static List<Terminal> GetAssignedMerchantTerminals(int merchantRefId, int? terminalType, long? merchantBranchId)
        {
            // The casts give the parameters a type when they are null, which PostgreSQL needs to
            // compare them. A null type or branch drops that filter. EXISTS lists a terminal once,
            // however many links it has to the merchant.
            return DataAccess.Query<Terminal>("SELECT t.* FROM \"Terminal\" t WHERE NOT t.\"IsDeleted\" AND (@terminalType::int IS NULL OR t.\"TerminalTypeId\" = @terminalType::int) " +
                "AND EXISTS (SELECT 1 FROM \"TerminalMerchant\" tm WHERE tm.\"NodeId\" = t.\"NodeId\" AND tm.\"MerchantRefId\" = @merchantRefId " +
                "AND (@merchantBranchId::bigint IS NULL OR tm.\"MerchantBranchId\" = @merchantBranchId::bigint)) ORDER BY t.\"NodeId\"", new { merchantRefId, terminalType, merchantBranchId });
        }

        /// <summary>
        /// The ref ids of the aggregator's child merchants that are aggregators, with its own, comma separated
        /// </summary>
        public static string GetChildMerchantAggregatorIds(int merchantRefId)
        {
            // The merchant itself is included when it exists, aggregator or not. Only its direct
            // children are tested for IsAggregator.
            return string.Join(",", DataAccess.Query<int>(
                "SELECT \"MerchantRefId\" FROM \"Merchant\" WHERE \"MerchantRefId\" = @merchantRefId OR (\"MerchantParentId\" = @merchantRefId AND \"IsAggregator\") ORDER BY \"MerchantRefId\"",
                new { merchantRefId }));
        }

        public static Merchant GetMerchantByMerchantName(string merchantName, long bankId)
        {
            // The name must match exactly, since PostgreSQL text equality is case-sensitive, and
            // only within the bank.
            return DataAccess.QueryFirst<Merchant>("SELECT * FROM \"Merchant\" WHERE \"MerchantName\" = @merchantName AND \"BankId\" = @bankId", new { merchantName, bankId });
        }
        /// <summary>
        /// Sets whether the merchant is active; returns the number of merchants changed
        /// </summary>
        public static int UpdateMerchant(Merchant updatedMerchant)
        {
            // Only IsActive is written, and the other properties of the merchant passed in are
            // ignored. Values are bound by property name. 0 comes back when no merchant has the
            // ref id.
            return DataAccess.Execute("UPDATE \"Merchant\" SET \"IsActive\" = @IsActive WHERE \"MerchantRefId\" = @MerchantRefId", updatedMerchant);
        }
        /// <summary>
        /// Whether the aggregator has sub-merchants (not deleted)
        /// </summary>
        public static bool CheckFoundSubMerchantForAggregator(int merchantRefId)
        {
            // Sub-merchants are found by AggregatorId, not by MerchantParentId as the child
            // lookups are.
            return DataAccess.QueryFirst<bool>("SELECT EXISTS (SELECT 1 FROM \"Merchant\" WHERE \"AggregatorId\" = @merchantRefId AND NOT \"IsDeleted\")", new { merchantRefId });
        }

        public static List<Merchant> GetAllCustomMerchants(bool includeDeleted)
        {
            // With includeDeleted true every merchant is returned.
            return DataAccess.Query<Merchant>("SELECT * FROM \"Merchant\" WHERE @includeDeleted OR NOT \"IsDeleted\" ORDER BY \"MerchantName\"", new { includeDeleted });
        }

        /// <summary>
        /// The ref ids of the merchant's child merchants (not deleted)
        /// </summary>
        public static List<int> GetChildMerchantByMerchantRefId(int merchantRefId)
        {
            return DataAccess.Query<int>("SELECT \"MerchantRefId\" FROM \"Merchant\" WHERE \"MerchantParentId\" = @merchantRefId AND NOT \"IsDeleted\"", new { merchantRefId });
        }

        /// <summary>
        /// How many mVisa accounts the bank's merchants have
        /// </summary>
        public static long GetCountMvisaAccountByBank(long bankId)
        {
            // This counts join rows. Merchants with no mVisa account add nothing, and an account
            // linked to two of the bank's merchants counts twice.
            return DataAccess.QueryFirst<long>("SELECT COUNT(*) FROM \"mVisaAccount\" a JOIN \"Merchant\" m ON m.\"mVisaAccountId\" = a.\"Id\" WHERE m.\"BankId\" = @bankId", new { bankId });
        }

        /// <summary>
        /// The aggregator's sub-merchants (not deleted)
        /// </summary>
        public static List<Merchant> GetMerchantByAggregatorId(decimal aggregatorRefId)
        {
            return DataAccess.Query<Merchant>("SELECT * FROM \"Merchant\" WHERE \"AggregatorId\" = @aggregatorRefId AND NOT \"IsDeleted\" ORDER BY \"MerchantName\"", new { aggregatorRefId });
        }

        /// <summary>
        /// The merchants' exceptional discount rates
        /// </summary>
        public static List<MerchantExceptional> GetMerchantExceptional(GetMerchantExceptionalReq requestParameter)
        {
            return MerchantRates(false);
        }

        /// <summary>
        /// The transaction limits of the aggregator's sub-merchants
        /// </summary>
        public static List<TransactionLimit> GetMerchantLimitByAggregatorId(int merchantRefId)
        {
            // One row per sub-merchant, so a limit shared by several sub-merchants comes back once
            // for each.
            return DataAccess.Query<TransactionLimit>("SELECT l.* FROM \"TransactionLimit\" l JOIN \"Merchant\" m ON m.\"TransactionLimitId\" = l.\"Id\" WHERE m.\"AggregatorId\" = @merchantRefId AND NOT m.\"IsDeleted\"", new { merchantRefId });
        }

        /// <summary>
        /// The merchants' discount rates: their MDR and their exceptional rates
        /// </summary>
        public static List<MerchantExceptional> GetMerchantMDRAndExceptional(GetMerchantMDRAndExceptionReq requestParameter)
        {
            return MerchantRates(true);
        }

        /// <summary>
        /// The ref ids of the aggregator's sub-merchants (not deleted)
        /// </summary>
        public static List<int> GetSubMerchantIds(int merchantRefId)
        {
            return DataAccess.Query<int>("SELECT \"MerchantRefId\" FROM \"Merchant\" WHERE \"AggregatorId\" = @merchantRefId AND NOT \"IsDeleted\"", new { merchantRefId });
        }

        /// <summary>
        /// The merchants (not deleted) by name, each with how many there are
        /// </summary>
        public static List<Merchant> SearchMerchantsGrid(SearchMerchantReq requestParameter)
        {
            // The window count is taken over all matched rows, so every row carries the same
            // total.
            return DataAccess.Query<Merchant>("SELECT m.*, COUNT(*) OVER () AS \"TotalCount\" FROM \"Merchant\" m WHERE NOT m.\"IsDeleted\" ORDER BY m.\"MerchantName\"");
        }

        /// <summary>
        /// A merchant's id changed: the rows that name the merchant by its id name the new one
        /// </summary>
        public static void UpdateMerchantIdReferences(decimal oldMerchantId, decimal newMerchantId)
        {
            DataAccess.Execute("UPDATE \"MerchantData\" SET \"MerchantID\" = @newMerchantId WHERE \"MerchantID\" = @oldMerchantId", new { oldMerchantId, newMerchantId });
        }


        /// <summary>
        /// Returns the exceptional rates (TypeId 2) of merchants not deleted, and with withMDR
        /// their MDR rates (TypeId 1) too. Rates reach a merchant through its SettlementId.
        /// </summary>
        private static List<MerchantExceptional> MerchantRates(bool withMDR)
        {
            // The exceptional rates are stored as text, and the numeric cast would fail on ''.
            // NULLIF turns an empty string into null before the cast. Any other non-numeric text
            // still fails the whole query.
            var sql = "SELECT m.\"MerchantId\", 'Exceptional' AS \"MDRType\", 2 AS \"TypeId\", e.\"TerminalTypeId\"::text AS \"TerminalType\", t.\"ChanelId\"::text AS \"Channel\", " +
                "t.\"RuleOrder\" AS \"Rule\", e.\"AmountFrom\" AS \"From\", e.\"AmountTo\" AS \"To\", NULLIF(e.\"MDRFlat\", '')::numeric AS \"Flat\", NULLIF(e.\"MDRValue\", '')::numeric AS \"Percentage\", " +
                "NULLIF(e.\"MinMDRLimits\", '')::numeric AS \"MinLimits\", NULLIF(e.\"MaxMDRLimits\", '')::numeric AS \"MaxLimits\" " +
                "FROM \"MerchantMDRExceptional\" e JOIN \"MerchantMDRExpTemplate\" t ON t.\"Id\" = e.\"MerchantMDRExpTemplateId\" " +
                "JOIN \"Merchant\" m ON m.\"SettlementId\" = t.\"MerchantSettlementId\" WHERE NOT e.\"IsDeleted\" AND NOT m.\"IsDeleted\"";
            if (withMDR)
            {
                // UNION ALL matches columns by position and takes their names from the first
                // select, so this list must keep that order and count. The columns that only
                // exceptional rates have are NULL here.
                sql += " UNION ALL SELECT m.\"MerchantId\", 'MDR', 1, r.\"TerminalTypeId\"::text, r.\"MDRType\"::text, NULL, NULL, NULL, r.\"MDRFlat\", r.\"MDRValue\", r.\"MinMDRLimits\", r.\"MaxMDRLimits\" " +
                    "FROM \"MerchantMDR\" r JOIN \"Merchant\" m ON m.\"SettlementId\" = r.\"MerchantSettlementId\" WHERE NOT m.\"IsDeleted\"";
            }
            return DataAccess.Query<MerchantExceptional>(sql);
        }
        /// <summary>
        /// The MDR and exceptional rates of all merchants
        /// </summary>
        public static List<MerchantExceptional> GetMerchantMDRData(GetMerchantExceptionalReq requestParameter)
        {
            return MerchantRates(true);
        }
        /// <summary>
        /// The merchants whose contact phone is the mobile number (a WhatsApp pay request names the merchant by it)
        /// </summary>
        public static List<Merchant> GetMerchantByMobile(string mobileNumber)
        {
            // The number is compared with the stored text, so it must be in the same format.
            // Several merchants may share a phone, and all of them are returned.
            return DataAccess.Query<Merchant>("SELECT * FROM \"Merchant\" WHERE \"ContactPersonPhone\" = @mobileNumber AND NOT \"IsDeleted\" ORDER BY \"MerchantRefId\"", new { mobileNumber });
        }
        public static List<Merchant> GetAllMerchantsByBankID(long? bankId, bool isDeleted)
        {
            // A null bankId gives the merchants of every bank. isDeleted picks either deleted or
            // live merchants, never both.
            return DataAccess.Query<Merchant>("SELECT * FROM \"Merchant\" WHERE (@bankId::bigint IS NULL OR \"BankId\" = @bankId::bigint) AND \"IsDeleted\" = @isDeleted ORDER BY \"MerchantRefId\"", new { bankId, isDeleted });
        }
        public static List<MerchantDataDTF> GetMerchantByIDs(DataTable merchantTable, bool isActiveOnly)
        {
            // The first column of each row is taken as the ref id. DBNull or non-numeric text
            // there throws.
            var ids = merchantTable.AsEnumerable().Select(r => Convert.ToInt32(r[0])).ToList();
            // ActiveTerminalCount counts terminals that are not deleted and have Status 1. The
            // category code is repeated under the alias CategoryCodeID.
            return DataAccess.Query<MerchantDataDTF>("SELECT m.*, m.\"CategoryCodeId\" AS \"CategoryCodeID\", " +
                "(SELECT COUNT(*)::int FROM \"Terminal\" t WHERE t.\"MerchantRefId\" = m.\"MerchantRefId\" AND NOT t.\"IsDeleted\" AND t.\"Status\" = 1) AS \"ActiveTerminalCount\" FROM \"Merchant\" m WHERE m.\"MerchantRefId\" = ANY(@ids) AND (NOT @isActiveOnly OR m.\"IsActive\")", new { ids, isActiveOnly });
        }

        public static MerchantDataDTF GetMerchantDataDTF(long? merchantRefId, bool isActiveOnly)
        {
            // A null merchantRefId compares as NULL in SQL, so no row matches.
            return DataAccess.QueryFirst<MerchantDataDTF>("SELECT m.*, m.\"CategoryCodeId\" AS \"CategoryCodeID\", " +
                "(SELECT COUNT(*)::int FROM \"Terminal\" t WHERE t.\"MerchantRefId\" = m.\"MerchantRefId\" AND NOT t.\"IsDeleted\" AND t.\"Status\" = 1) AS \"ActiveTerminalCount\" FROM \"Merchant\" m WHERE m.\"MerchantRefId\" = @merchantRefId AND (NOT @isActiveOnly OR m.\"IsActive\")", new { merchantRefId, isActiveOnly });
        }

        /// <summary>
        /// LEFT JOIN keeps merchants with no active terminal, and COUNT(t.*) skips their null rows,
        /// so they report 0. A null bankId matches no merchant, since = NULL is never true.
        /// </summary>
        public static List<MerchantWithActiveTerminal> GetMerchantWithActiveTerminal(long? bankId)
        {
            // the bank's merchants with their active terminals counted by kind (the subscription fees are per terminal)
            return DataAccess.Query<MerchantWithActiveTerminal>("SELECT m.\"MerchantId\", m.\"CategoryCodeId\" AS \"CategoryCodeID\", m.\"AcquirerId\"::text AS \"AcquirerId\", " +
                "COUNT(t.*)::int AS \"ActiveTerminalCount\", COUNT(t.*) FILTER (WHERE t.\"DigQRNodeId\" IS NOT NULL)::int AS \"ActiveDigQRTerminalCount\", " +
                "COUNT(t.*) FILTER (WHERE t.\"IsCard\")::int AS \"ActiveMiniPOSORPOSTerminalCount\", (CASE WHEN BOOL_OR(m.\"IsPayLink\") THEN 1 ELSE 0 END) AS \"Paylink\", " +
                "(CASE WHEN m.\"AggregatorId\" IS NOT NULL THEN 1 ELSE 0 END) AS \"Aggregator\" FROM \"Merchant\" m LEFT JOIN \"Terminal\" t ON t.\"MerchantRefId\" = m.\"MerchantRefId\" AND NOT t.\"IsDeleted\" AND t.\"Status\" = 1 " +
                "WHERE m.\"BankId\" = @bankId::bigint AND NOT m.\"IsDeleted\" GROUP BY m.\"MerchantRefId\" ORDER BY m.\"MerchantRefId\"", new { bankId });
        }

    }
}
