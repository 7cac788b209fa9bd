using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class MwServerConstants
    {
        public const string AcceptLanguageHeader = "Accept-Language";
        public const string ApplicationJson = "application/json";
        public const string ApplicationXml = "application/xml";
        public const string ArCulture = "ar-EG";
        public const string ContentType = "Content-Type";
        public const string EmailToMissing = "The e-mail address to send to is missing.";
        public const string EnCulture = "en-US";
        public const string ErrorTicketFormat = "ERR-{0}";
        public const string InsufficientFunds = "Insufficient funds.";
        public const string MaxTransactionLimit = "The amount is over the maximum transaction limit.";
        public const string MerchantMaxBalanceLimitExceeded = "The merchant's maximum balance limit is exceeded.";
        public const string MessageBodyMissing = "The message body is missing.";
        public const string MinTransactionLimit = "The amount is under the minimum transaction limit.";
        public const string NoAnyChangeInRequest = "The request changes nothing.";
        public const string ReachedMaxAmountATMCashOutTransactionDaily = "The daily ATM cash-out amount limit is reached.";
        public const string ReachedMaxAmountATMCashOutTransactionMonthly = "The monthly ATM cash-out amount limit is reached.";
        public const string ReachedMaxAmountM2MTransactionDaily = "The daily M2M amount limit is reached.";
        public const string ReachedMaxAmountM2MTransactionMonthly = "The monthly M2M amount limit is reached.";
        public const string ReachedMaxAmountTransactionDaily = "The daily amount limit is reached.";
        public const string ReachedMaxAmountTransactionMonthly = "The monthly amount limit is reached.";
        public const string ReachedMaxBalanceAgg = "The aggregator's maximum balance is reached.";
        public const string ReachedMaxCountTransactionDaily = "The daily transaction count limit is reached.";
        public const string SendMessageError = "Sending the message failed.";
        public const string SmartSMSGateWayTemplate = "SmartSMSGateWayTemplate";
        public const string SUCCESS = "SUCCESS";
        public const string TwilioSMSErrorFormat = "Twilio error {0}: status {1}, {2}";
        public const string VodafoneSMSErrorFormat = "Vodafone SMS error {0}";
        public const string AccountId = "AccountId";
        public const string Password = "Password";
        public const string ReceiverMSISDN = "ReceiverMSISDN";
        public const string SenderName = "SenderName";
        public const string SMSText = "SMSText";
        public const string AuthorizationError = "AuthorizationError";
        public const string CreateAPIKeyError = "CreateAPIKeyError";
        public const string CreateAPIUserError = "CreateAPIUserError";
        public const string AcquirerFeesManagement = "AcquirerFeesManagement";
        public const string BillingReport = "BillingReport";
        public const string CodeTag = "CodeTag";
        public const string CodeTagManagement = "CodeTagManagement";
        public const string DateTimeCreated = "DateTimeCreated";
        public const string FeesManagement = "FeesManagement";
        public const string Index = "Index";
        public const string InvalidRequest = "InvalidRequest";
        public const string NotAuthorized = "NotAuthorized";
        public const string RequestFieldsRequiredError = "RequestFieldsRequiredError";
        public const string TxnDateTime = "TxnDateTime";
        public const string UPGBillingReport = "UPGBillingReport";
        public const string UPGFeesManagement = "UPGFeesManagement";
        public const string UserMobileNumber = "UserMobileNumber";
        public const string UserName = "UserName";
        public const string UserRole = "UserRole";
        public const string ServerConnectionError = "ServerConnectionError";
        public const string InvalidUpdateMaintenanceMode = "InvalidUpdateMaintenanceMode";
        public const string InvalidUpdateSettlementMode = "InvalidUpdateSettlementMode";
        public const string SystemModeValue = "SystemModeValue";
        public const string InvalidSurveyData = "InvalidSurveyData";
        public const string InvalidMerchantId = "InvalidMerchantId";
        public const string InvalidTerminalAquirerId = "InvalidTerminalAquirerId";
        public const string NoAvailableMVisaDataExceedRange = "NoAvailableMVisaDataExceedRange";
        public const string Address = "Address";
        public const string BankAccount = "BankAccount";
        public const string BankConfigurationMissing = "BankConfigurationMissing";
        public const string CityId = "CityId";
        public const string FullName = "FullName";
        public const string InvalidMerchant = "InvalidMerchant";
        public const string MakerUserName = "MakerUserName";
        public const string MerchantCategoryCode = "MerchantCategoryCode";
        public const string MerchantName = "MerchantName";
        public const string MobileNumber = "MobileNumber";
        public const string NotAggregator = "NotAggregator";
    }
}
