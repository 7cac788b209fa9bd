/*
 * Response bundling a UserProfile, a SessionId, a role, a Menu list, a Currency list, merchant
 * names and logo, limits, and flags such as IsAggregator and IsParent. All are plain properties
 * and none is derived from another, so Profile and the flat fields are filled independently.
 */
using Common.DbPropertyLayer;
using Framework.Definitions;
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.UserMessages
{
    public class ValidateOtpRes : TransformResponseBase
    {
        public int AuditID { get; set; }
        /// <summary>
        /// Nullable, unlike MerchantRefID and Status, so a missing bank currency stays null instead
        /// of reading 0.
        /// </summary>
        public int? BankCurrency { get; set; }
        public List<Currency> CurrencyList { get; set; }
        public bool IsAggregator { get; set; }
        public bool IsBulkR2P { get; set; }
        public bool IsParent { get; set; }
        public string Logo { get; set; }
        public int MaxNumberOfExportRecords { get; set; }
        public string MerchantName { get; set; }
        public string MerchantNameAr { get; set; }
        public int MerchantRefID { get; set; }
        /// <summary>
        /// Nullable DateTime, so it holds null rather than a default date when no value is set.
        /// </summary>
        public DateTime? PasswordChangedDate { get; set; }
        public UserProfile Profile { get; set; }
        public string SessionId { get; set; }
        public int Status { get; set; }
        public List<Menu> UserMenu { get; set; }
        /// <summary>
        /// Held as a long, while the other count, MaxNumberOfExportRecords, is an int.
        /// </summary>
        public long UserPasswordExpiryDay { get; set; }
        public string UserRole { get; set; }
    }
}
