using System;
using System.Collections.Generic;

namespace Common.Constants
{
    public class ConfParameterConstants
    {
        public const string ActiveSMSApi = "ActiveSMSApi";
        public const string CheckBalanceForBACC = "CheckBalanceForBACC";
        public const string CubePwmsChannelId = "CubePwmsChannelId";
        public const string CubePwmsSecretKey = "CubePwmsSecretKey";
        public const string DefaultAddedHourToTimezoneUTC = "DefaultAddedHourToTimezoneUTC";
        public const string FromAddress = "FromAddress";
        public const string IvasServiceUrl = "IvasServiceUrl";
        public const string IvasSMSEmail = "IvasSMSEmail";
        public const string IvasSMSpassword = "IvasSMSpassword";
        public const string LogOutTimeOut = "LogOutTimeOut";
        public const string MaintenanceMode = "MaintenanceMode";
        public const string SettlementMode = "SettlementMode";
        public const string DefaultCurrency = "DefaultCurrency";
        public const string AcquirerFeesPercentage = "AcquirerFeesPercentage";
        public const string MailFrom = "MailFrom";
        public const string NotAllowedForPts = "NotAllowedForPts";
        public const string NPGSMSPassword = "NPGSMSPassword";
        public const string NPGSMSServiceUrl = "NPGSMSServiceUrl";
        public const string NPGSMSUsername = "NPGSMSUsername";
        public const string PathToSaveExportFiles = "PathToSaveExportFiles";
        public const string SendEmailSMTPHost = "SendEmailSMTPHost";
        public const string SendEmailsmtpPassword = "SendEmailsmtpPassword";
        public const string SendEmailSMTPPort = "SendEmailSMTPPort";
        public const string SendEmailsmtpUserName = "SendEmailsmtpUserName";
        public const string SendEmailWithEnableSSL = "SendEmailWithEnableSSL";
        public const string SendEmailWithPassword = "SendEmailWithPassword";
        public const string SendEmailWithSupportTicket = "SendEmailWithSupportTicket";
        public const string SendSMSWithPassword = "SendSMSWithPassword";
        public const string SmartSMSGatewayPassword = "SmartSMSGatewayPassword";
        public const string SmartSMSGatewaySenderId = "SmartSMSGatewaySenderId";
        public const string SmartSMSGatewayServiceUrl = "SmartSMSGatewayServiceUrl";
        public const string SmartSMSGatewayUsername = "SmartSMSGatewayUsername";
        public const string TakeMDRWithRefund = "TakeMDRWithRefund";
        public const string TwilioAccountSID = "TwilioAccountSID";
        public const string TwilioAuthToken = "TwilioAuthToken";
        public const string TwilioFromNumber = "TwilioFromNumber";
        public const string UpgServiceUrl = "UpgServiceUrl";
        public const string UpgSetSenderNameByBank = "UpgSetSenderNameByBank";
        public const string UpgSmsSenderName = "UpgSmsSenderName";
        public const string UserCreationBodyEmailTemplate = "UserCreationBodyEmailTemplate";
        public const string UserCreationBodyEmailTemplateBankOrTerminal = "UserCreationBodyEmailTemplateBankOrTerminal";
        public const string UserCreationSendSMSMessage = "UserCreationSendSMSMessage";
        public const string UserCreationSubjectEmailTemplate = "UserCreationSubjectEmailTemplate";
        public const string UserNewPasswordSendSMSMessage = "UserNewPasswordSendSMSMessage";
        public const string UserNewPasswordSendSMSMessage_Ar = "UserNewPasswordSendSMSMessage_Ar";
        public const string UserResetPasswordBodyEmailTemplate = "UserResetPasswordBodyEmailTemplate";
        public const string UserResetPasswordSubjectEmailTemplate = "UserResetPasswordSubjectEmailTemplate";
        public const string VodafoneSecretKey = "VodafoneSecretKey";
        public const string VodafoneServiceUrl = "VodafoneServiceUrl";
        public const string VodafoneSMSAccountId = "VodafoneSMSAccountId";
        public const string VodafoneSMSPassword = "VodafoneSMSPassword";
        public const string VodafoneSMSSenderName = "VodafoneSMSSenderName";
    }
}
