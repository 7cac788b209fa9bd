/*
 * Request choosing a lookup by its LookupEntities Entity and CUBELang Language. It also carries
 * optional bank, country, state, branch, merchant and terminal type ids, plus two optional flags.
 * Only Entity and Language are non-nullable, so they always hold a value, possibly their enums'
 * zero value.
 */
using Framework.Definitions;
using Common.DbPropertyLayer;
using Common.Constants;
using Framework.Definitions.YallaBill;
using System;
using System.Collections.Generic;

namespace Common.Message.YallaBillMessages
{
    public class FetchLookupReq : YallaBillRequestBase
    {
        public long? BankId { get; set; }
        public long? CountryId { get; set; }
        public LookupEntities Entity { get; set; }
        public bool? InvetoryAllowed { get; set; }
        public CUBELang Language { get; set; }
        public long? MerchantBranchId { get; set; }
        public int? MerchantRefId { get; set; }
        public long? StateId { get; set; }
        public bool? SupportChannel { get; set; }
        public long? TerminalTypeId { get; set; }
    }
}
