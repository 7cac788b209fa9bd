using System;
using System.Linq;
using Common.Constants;

namespace SOLRANEX.Utilities
{
    public static class CheckUserLevel
    {
        private static readonly SystemUserType[] MerchantLevelTypes =
        {
            SystemUserType.MerchantAdmin, SystemUserType.MerchantUser, SystemUserType.MerchantBranchAdmin, SystemUserType.MerchantBranchUser,
            SystemUserType.MerchantPlatformOperator, SystemUserType.MerchantPosOperator, SystemUserType.SubMerchantUser,
            SystemUserType.SupportMerchantAdmin, SystemUserType.SupportMerchantUser, SystemUserType.DeviceMerchant
        };

        /// <summary>
        /// True for the user types that belong to a merchant rather than to a bank or the system
        /// </summary>
        public static bool IsMerchantLevel(string userType)
        {
            return MerchantLevelTypes.Any(t => t.ToString().Equals(userType, StringComparison.OrdinalIgnoreCase));
        }
    }
}
