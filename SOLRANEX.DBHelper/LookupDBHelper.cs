/*
 * Feeds selection lists. Terminal-style entities are built from live terminals, filtered by bank,
 * merchant and branch. All other entities come from stored lookup rows, filtered by bank and one
 * parent id, with Arabic names swapped in when that language is asked. GetLookupWithSearch then
 * narrows GetLookup's result in memory to names that contain the search text.
 */
using Framework.Definitions;
using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class LookupDBHelper
    {
        /// <summary>
        /// The lookups that are the terminals (value its node id) of the bank, merchant or branch asked, not stored lookups
        /// </summary>
        private static readonly LookupEntities[] TerminalLookups = { LookupEntities.GetTerminalComboByUserId, LookupEntities.GetTerminalProblems,
            LookupEntities.GetMerchantBranchTerminalProblems, LookupEntities.GetMasterAdminTerminalProblems, LookupEntities.GetSystemUserTerminalProblems };

        /// <summary>
        /// The lookups stored for an entity: the bank's own and the shared ones, narrowed to the parent (country, state or governorate) asked for
        /// </summary>
        public static List<Lookup> GetLookup(LookupEntities entity, long? bankId = null, int? merchantRefId = null, long? merchantBranchId = null,
            long? countryId = null, long? stateId = null, long? terminalTypeId = null, bool? invetoryAllowed = null, bool? supportChannel = null,
            CUBELang language = CUBELang.English, bool? isSuspend = null, bool? mVisaBin = null, bool? isAggregator = null, bool? isYallaPay = null,
            long? governorateId = null)
        {
            // Checked first, so for these entities the parent, language and flag arguments have no
            // effect and names stay untranslated.
            if (TerminalLookups.Contains(entity))
            {
                // A merchant or branch id of zero or less counts as not given: it becomes null,
                // which turns its EXISTS test off. The bank id gets no such mapping. The display
                // name joins terminal id and name, so terminal 1001 with no name shows as "1001 -
                // ".
                return DataAccess.Query<Lookup>(
                    "SELECT t.\"NodeId\"::text AS \"Value\", t.\"TerminalId\"::text || ' - ' || COALESCE(t.\"Name\", '') AS \"DisplayName\" FROM \"Terminal\" t " +
                    "WHERE NOT t.\"IsDeleted\" AND (@bankId::bigint IS NULL OR t.\"BankId\" = @bankId::bigint) AND (@merchantRefId::int IS NULL OR EXISTS " +
                    "(SELECT 1 FROM \"TerminalMerchant\" tm WHERE tm.\"NodeId\" = t.\"NodeId\" AND tm.\"MerchantRefId\" = @merchantRefId::int)) AND (@branchId::bigint IS NULL OR EXISTS " +
                    "(SELECT 1 FROM \"TerminalMerchant\" tm WHERE tm.\"NodeId\" = t.\"NodeId\" AND tm.\"MerchantBranchId\" = @branchId::bigint)) ORDER BY t.\"TerminalId\"",
                    new { bankId, merchantRefId = merchantRefId > 0 ? merchantRefId : null, branchId = merchantBranchId > 0 ? merchantBranchId : null });
            }
            // Only one parent narrows the list, taken in the order state, then country, then
            // governorate. For example, state 7 with country 1 keeps only rows whose ParentId is
            // 7.
            var parentId = stateId ?? countryId ?? governorateId;
            // Rows with no BankId are shared and kept for any bank, and a null bankId keeps every
            // bank's rows. The entity is matched by the text of the enum member's name.
            var lookups = DataAccess.Query<Lookup>(
                "SELECT * FROM \"Lookup\" WHERE \"Entity\" = @entity AND (\"BankId\" IS NULL OR @bankId::bigint IS NULL OR \"BankId\" = @bankId::bigint) " +
                "AND (@parentId::bigint IS NULL OR \"ParentId\" = @parentId::bigint) ORDER BY \"DisplayName\"",
                new { entity = entity.ToString(), bankId, parentId });
            // Rows with a blank Arabic name keep their English DisplayName.
            if (language == CUBELang.Arabic)
            {
                lookups.Where(l => !string.IsNullOrWhiteSpace(l.DisplayNameAr)).ToList().ForEach(l => l.DisplayName = l.DisplayNameAr);
            }
            return lookups;
        }

        /// <summary>
        /// The lookups of an entity whose name holds the text searched
        /// </summary>
        public static List<Lookup> GetLookupWithSearch(LookupEntities entity, long? bankId, int? merchantRefId, long? merchantBranchId,
            long? countryId, long? stateId, long? terminalTypeId, bool? invetoryAllowed, bool? supportChannel, CUBELang language,
            bool? isSuspend, bool? mVisaBin, bool? isAggregator, bool? isYallaPay, string searchTxt)
        {
            // The filter runs after the Arabic swap, so it matches the name that will be shown,
            // ignoring case. A blank or null search text returns every row.
            return GetLookup(entity, bankId, merchantRefId, merchantBranchId, countryId, stateId, terminalTypeId, invetoryAllowed, supportChannel, language)
                .Where(l => string.IsNullOrWhiteSpace(searchTxt) || (l.DisplayName ?? string.Empty).IndexOf(searchTxt, System.StringComparison.OrdinalIgnoreCase) >= 0)
                .ToList();
        }
    }
}
