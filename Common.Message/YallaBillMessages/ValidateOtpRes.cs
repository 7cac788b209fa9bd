/*
 * Answer of a completed sign-in: session id, the user's profile, role, status and menu, password
 * change date and expiry days, and the merchant acted for with its name, logo and child ids.
 */
using Common.Constants;
using Common.DbPropertyLayer;
using Framework.Definitions.YallaBill;
using System;
using System.Collections.Generic;

namespace Common.Message.YallaBillMessages
{
    public class ValidateOtpRes : YallaBillResponseBase
    {
        /// <summary>
        /// Child aggregator and merchant ids come as one string each, not as lists.
        /// </summary>
        public string ChildMerchantAggregatorIds { get; set; }
        public string ChildMerchantIds { get; set; }
        public string Logo { get; set; }
        public string MerchantName { get; set; }
        public int MerchantRefID { get; set; }
        public DateTime? PasswordChangedDate { get; set; }
        public UserProfile Profile { get; set; }
        public string SessionId { get; set; }
        public UserStatus Status { get; set; }
        public List<Menu> UserMenu { get; set; }
        public long UserPasswordExpiryDay { get; set; }
        public string UserRole { get; set; }
    }
}
