using System.Collections.Generic;
using System.Linq;
using Common.Constants;
using Common.DbPropertyLayer;

namespace SOLRANEX.DBHelper
{
    public static class LookupDBHelper
    {
        /// <summary>
        /// The lookups stored for an entity: the bank's own and the shared ones, narrowed to the parent (country, state or governorate) asked for
        /// </summary>
        public static List<Lookup> GetLookup(LookupEntities entity, long? bankId = null, int? merchantRefId = null, long? merchantBranchId = null,
            long? countryId = null, long? stateId = null, long? terminalTypeId = null, bool? invetoryAllowed = null, bool? supportChannel = null,
            CUBELang language = CUBELang.English, bool? isSuspend = null, bool? mVisaBin = null, bool? isAggregator = null, bool? isYallaPay = null,
            long? governorateId = null)
        {
            var parentId = stateId ?? countryId ?? governorateId;
            var lookups = DataAccess.Query<Lookup>(
                "SELECT * FROM \"Lookup\" WHERE \"Entity\" = @entity AND (\"BankId\" IS NULL OR @bankId::bigint IS NULL OR \"BankId\" = @bankId::bigint) " +
                "AND (@parentId::bigint IS NULL OR \"ParentId\" = @parentId::bigint) ORDER BY \"DisplayName\"",
                new { entity = entity.ToString(), bankId, parentId });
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
            return GetLookup(entity, bankId, merchantRefId, merchantBranchId, countryId, stateId, terminalTypeId, invetoryAllowed, supportChannel, language)
                .Where(l => string.IsNullOrWhiteSpace(searchTxt) || (l.DisplayName ?? string.Empty).IndexOf(searchTxt, System.StringComparison.OrdinalIgnoreCase) >= 0)
                .ToList();
        }
    }
}
