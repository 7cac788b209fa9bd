/*
 * Holds one user's profile and session data: names, contact details, type, status, and bank,
 * merchant, branch and terminal links. It also keeps password and expiry settings, an app token
 * and language, and an API token with its expiry and a hash key. TotalCount, CreatedByUserName and
 * UserTypeDescription sit beside these fields.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class UserProfile
    {
        public int TotalCount { get; set; }
        public string CreatedByUserName { get; set; }
        public bool IsOnline { get; set; }
        public string UserTypeDescription { get; set; }
        public long? BankId { get; set; }
        public string CurrentSessionId { get; set; }
        public DateTime? LastActivityDate { get; set; }
        /// <summary>
        /// Marks UserId as the key property for any framework that reads DataAnnotations. No other
        /// property here carries the attribute.
        /// </summary>
        [System.ComponentModel.DataAnnotations.Key]
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string UserType { get; set; }
        public string Email { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public bool ForceChangePassword { get; set; }
        public string FullName { get; set; }
        public long? MerchantBranchId { get; set; }
        public int? MerchantRefId { get; set; }
        public int? NotificationMethod { get; set; }
        public string Phone { get; set; }
        public long Status { get; set; }
        public int? TerminalNodeId { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime? CreationDate { get; set; }
        public string FBToken { get; set; }
        public string Lang { get; set; }
        public string ApiAuthToken { get; set; }
        /// <summary>
        /// ApiAuthTokenExpireTime is nullable, so a token can be held with no expiry time set.
        /// </summary>
        public DateTime? ApiAuthTokenExpireTime { get; set; }
        public string SecureHashKey { get; set; }
    }
}
