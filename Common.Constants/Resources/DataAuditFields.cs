/*
 * Gives typed, culture-aware reads of the strings in the embedded resource named
 * Common.Constants.Resources.DataAuditFields. Every static string property does one lookup: it
 * passes its own name as the key, together with the shared Culture, to a single ResourceManager
 * that is created on first use and then reused. Culture and the manager are static, so setting
 * Culture once changes what every later read returns for all callers in the process. No property
 * caches its result, so each read repeats the lookup.
 */
using System.Globalization;
using System.Resources;

namespace Common.Constants.Resources
{
    public class DataAuditFields
    {
        /// <summary>
        /// Null until the ResourceManager getter first runs; after that it holds the one manager
        /// that every property reads through.
        /// </summary>
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                // Creates the manager only on the first read; every later read skips this block
                // and returns the same instance.
                if (resourceMan == null)
                {
                    // The base name must match the embedded resource's full name, and the assembly
                    // must be the one that defines this class. If no matching resources exist for
                    // any culture in the fallback chain, GetString throws
                    // MissingManifestResourceException at the first property read, not here.
                    resourceMan = new ResourceManager("Common.Constants.Resources.DataAuditFields", typeof(DataAuditFields).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Null by default, and a null culture makes GetString use the current thread's
        /// CurrentUICulture. Because the property is static, a non-null value applies to every
        /// thread.
        /// </summary>
        public static CultureInfo Culture { get; set; }
        /// <summary>
        /// Looks up the key AmountTxn in Culture, then in its parent cultures, then in the neutral
        /// resources. If none of them has the key, the result is null, so callers must handle a
        /// missing entry.
        /// </summary>
        public static string AmountTxn => ResourceManager.GetString("AmountTxn", Culture);
        public static string ApprovalModuleAccessList => ResourceManager.GetString("ApprovalModuleAccessList", Culture);
        public static string BankId => ResourceManager.GetString("BankId", Culture);
        public static string CurrencyCode => ResourceManager.GetString("CurrencyCode", Culture);
        public static string CyberSourceAccount_KeyId => ResourceManager.GetString("CyberSourceAccount_KeyId", Culture);
        public static string CyberSourceAccount_MerchantId => ResourceManager.GetString("CyberSourceAccount_MerchantId", Culture);
        public static string CyberSourceAccount_SecretKey => ResourceManager.GetString("CyberSourceAccount_SecretKey", Culture);
        public static string MaxBalanceLimit => ResourceManager.GetString("MaxBalanceLimit", Culture);
        public static string Merchant_AggregatorId => ResourceManager.GetString("Merchant_AggregatorId", Culture);
        public static string Merchant_CategoryCodeId => ResourceManager.GetString("Merchant_CategoryCodeId", Culture);
        public static string Merchant_CountryId => ResourceManager.GetString("Merchant_CountryId", Culture);
        /// <summary>
        /// Some keys carry an entity prefix joined by an underscore and some do not. Either way the
        /// property name is the key, so keep the two identical when renaming.
        /// </summary>
        public static string Merchant_MerchantId => ResourceManager.GetString("Merchant_MerchantId", Culture);
        public static string Merchant_MerchantParentId => ResourceManager.GetString("Merchant_MerchantParentId", Culture);
        public static string Merchant_MerchantSecureKey => ResourceManager.GetString("Merchant_MerchantSecureKey", Culture);
        public static string Merchant_StateId => ResourceManager.GetString("Merchant_StateId", Culture);
        public static string Merchant_TermsAndConditions => ResourceManager.GetString("Merchant_TermsAndConditions", Culture);
        public static string MerchantBranchId => ResourceManager.GetString("MerchantBranchId", Culture);
        public static string MerchantMiGSAccount_AMAAccessCode => ResourceManager.GetString("MerchantMiGSAccount_AMAAccessCode", Culture);
        public static string MerchantMiGSAccount_AMAMerchantId => ResourceManager.GetString("MerchantMiGSAccount_AMAMerchantId", Culture);
        public static string MerchantMiGSAccount_AMAPassword => ResourceManager.GetString("MerchantMiGSAccount_AMAPassword", Culture);
        public static string MerchantMiGSAccount_AMASecretHashKey => ResourceManager.GetString("MerchantMiGSAccount_AMASecretHashKey", Culture);
        public static string MerchantMiGSAccount_AMAUser => ResourceManager.GetString("MerchantMiGSAccount_AMAUser", Culture);
        public static string MerchantMPGSAccount_MerchantName => ResourceManager.GetString("MerchantMPGSAccount_MerchantName", Culture);
        public static string MerchantMPGSAccount_Password => ResourceManager.GetString("MerchantMPGSAccount_Password", Culture);
        public static string MerchantMPGSAccount_URL => ResourceManager.GetString("MerchantMPGSAccount_URL", Culture);
        public static string MerchantMPGSAccount_UserName => ResourceManager.GetString("MerchantMPGSAccount_UserName", Culture);
        /// <summary>
        /// Keys are matched case-sensitively because IgnoreCase is left false, so the lower-case m
        /// in this key must appear the same way in the resource entry.
        /// </summary>
        public static string MerchantmVisaAccount_AccountId => ResourceManager.GetString("MerchantmVisaAccount_AccountId", Culture);
        public static string MerchantmVisaAccount_MerchantAccountId => ResourceManager.GetString("MerchantmVisaAccount_MerchantAccountId", Culture);
        public static string MerchantNotificationMethod => ResourceManager.GetString("MerchantNotificationMethod", Culture);
        public static string MerchantRefId => ResourceManager.GetString("MerchantRefId", Culture);
        public static string MerchantSettlementData_SettBankAccNumber => ResourceManager.GetString("MerchantSettlementData_SettBankAccNumber", Culture);
        public static string MerchantSettlementData_SettCountry => ResourceManager.GetString("MerchantSettlementData_SettCountry", Culture);
        public static string MerchantSettlementData_SettCurrency => ResourceManager.GetString("MerchantSettlementData_SettCurrency", Culture);
        public static string MerchantSettlementData_SettlementAccountType => ResourceManager.GetString("MerchantSettlementData_SettlementAccountType", Culture);
        public static string MerchantTransactionLimit_DailyLimitAmount => ResourceManager.GetString("MerchantTransactionLimit_DailyLimitAmount", Culture);
        public static string MerchantTransactionLimit_MaxTxnLimit => ResourceManager.GetString("MerchantTransactionLimit_MaxTxnLimit", Culture);
        public static string MerchantTransactionLimit_MinTxnAmount => ResourceManager.GetString("MerchantTransactionLimit_MinTxnAmount", Culture);
        public static string MerchantTransactionLimit_MonthlyLimitAmount => ResourceManager.GetString("MerchantTransactionLimit_MonthlyLimitAmount", Culture);
        public static string MerchantWalletAccount_GovernorateId => ResourceManager.GetString("MerchantWalletAccount_GovernorateId", Culture);
        public static string MerchantWalletAccount_IdentificationType => ResourceManager.GetString("MerchantWalletAccount_IdentificationType", Culture);
        public static string MerchantWalletAccount_IssuancePlaceOfficeId => ResourceManager.GetString("MerchantWalletAccount_IssuancePlaceOfficeId", Culture);
        public static string NotificationMethod => ResourceManager.GetString("NotificationMethod", Culture);
        public static string PrimaryMerchantRefId => ResourceManager.GetString("PrimaryMerchantRefId", Culture);
        public static string Status => ResourceManager.GetString("Status", Culture);
        public static string Terminal_BankId => ResourceManager.GetString("Terminal_BankId", Culture);
        public static string Terminal_DigQRNodeId => ResourceManager.GetString("Terminal_DigQRNodeId", Culture);
        public static string Terminal_TerminalTypeId => ResourceManager.GetString("Terminal_TerminalTypeId", Culture);
        public static string TerminalNodeId => ResourceManager.GetString("TerminalNodeId", Culture);
        public static string TokenizationAccount_TokenizationType => ResourceManager.GetString("TokenizationAccount_TokenizationType", Culture);
        /// <summary>
        /// Adding a field means adding a property here and an entry with the same key in the
        /// resource file. A forgotten entry gives null, not an error.
        /// </summary>
        public static string UserRole => ResourceManager.GetString("UserRole", Culture);
    }
}
