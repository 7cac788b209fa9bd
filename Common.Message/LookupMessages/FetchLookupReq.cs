/*
 * Filters for fetching a lookup list, built on TransformRequestBase: which LookupEntities entity,
 * a language, search text, and optional ids and flags. Every filter other than Entity,
 * EntityWithSearch and Language can be null, and null leaves that filter unset.
 */
using Framework.Definitions;
using Common.Constants;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.LookupMessages
{
    public class FetchLookupReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        public long? CountryId { get; set; }
        public LookupEntities Entity { get; set; }
        /// <summary>
        /// Entity and EntityWithSearch are non-nullable enums, so each holds the enum's zero value
        /// when not set.
        /// </summary>
        public LookupEntities EntityWithSearch { get; set; }
        public long? GovernorateId { get; set; }
        public bool? InvetoryAllowed { get; set; }
        public bool? IsAggregator { get; set; }
        public bool? IsSuspend { get; set; }
        public bool? IsYallaPay { get; set; }
        public CUBELang Language { get; set; }
        public long? MerchantBranchId { get; set; }
        public int? MerchantRefId { get; set; }
        public bool? mVisaBin { get; set; }
        public string SearchTxt { get; set; }
        public long? StateId { get; set; }
        public bool? SupportChannel { get; set; }
        public long? TerminalTypeId { get; set; }
    }
}
