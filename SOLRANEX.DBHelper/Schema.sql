-- Schema of the SOLRANEX back end: one table per entity class of Common.DbPropertyLayer, one column per property.
-- Applied by SchemaManager.EnsureSchema at start; tables that exist are left as they are.

CREATE TABLE IF NOT EXISTS "AMSBalance" (
    "AMSBalanceId" bigserial PRIMARY KEY,
    "Balance" integer NOT NULL DEFAULT 0,
    "LastUpdateDate" timestamp NOT NULL DEFAULT now(),
    "MaxBalanceLimit" numeric,
    "MerchantRefID" integer NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS "AMSBalanceAudit" (
    "AMSBalanceId" bigint NOT NULL DEFAULT 0,
    "AuditMessage" text,
    "CreateDate" timestamp NOT NULL DEFAULT now()
);

CREATE TABLE IF NOT EXISTS "AMSTransactions" (
    "AcqFees" numeric NOT NULL DEFAULT 0,
    "Amount" numeric NOT NULL DEFAULT 0,
    "AMSTransactionId" serial PRIMARY KEY,
    "ConsumerAmount" numeric,
    "ConvFees" numeric NOT NULL DEFAULT 0,
    "CRDRType" integer NOT NULL DEFAULT 0,
    "CreateDateTime" timestamp NOT NULL DEFAULT now(),
    "IsSettled" boolean NOT NULL DEFAULT false,
    "IsWithdrawal" boolean NOT NULL DEFAULT false,
    "MDRCalcValue" numeric NOT NULL DEFAULT 0,
    "MerchantRefID" integer NOT NULL DEFAULT 0,
    "NetAmount" numeric NOT NULL DEFAULT 0,
    "Tips" numeric NOT NULL DEFAULT 0,
    "TransactionTypeId" integer NOT NULL DEFAULT 0,
    "TxnId" bigint NOT NULL DEFAULT 0,
    "UpdateDateTime" timestamp NOT NULL DEFAULT now()
);

CREATE TABLE IF NOT EXISTS "AMSTransactionsAudit" (
    "AMSTxnID" integer NOT NULL DEFAULT 0,
    "AuditMessage" text,
    "CreateDateTime" timestamp NOT NULL DEFAULT now(),
    "TrxnId" bigint
);

CREATE TABLE IF NOT EXISTS "AggAMSTransaction" (
    "AcqFees" numeric NOT NULL DEFAULT 0,
    "Amount" numeric NOT NULL DEFAULT 0,
    "AMSTransactionId" serial PRIMARY KEY,
    "ConsumerAmount" numeric,
    "ConvFees" numeric NOT NULL DEFAULT 0,
    "CRDRType" integer NOT NULL DEFAULT 0,
    "CreateDateTime" timestamp NOT NULL DEFAULT now(),
    "IsSettled" boolean NOT NULL DEFAULT false,
    "IsWithdrawal" boolean NOT NULL DEFAULT false,
    "MDRCalcValue" numeric NOT NULL DEFAULT 0,
    "MerchantRefID" integer NOT NULL DEFAULT 0,
    "NetAmount" numeric NOT NULL DEFAULT 0,
    "Tips" numeric NOT NULL DEFAULT 0,
    "TransactionTypeId" integer NOT NULL DEFAULT 0,
    "TxnId" bigint NOT NULL DEFAULT 0,
    "UpdateDateTime" timestamp NOT NULL DEFAULT now()
);

CREATE TABLE IF NOT EXISTS "AggTransactionMDR" (
    "CalculatedValue" numeric,
    "MDRValue" text,
    "TransactionId" bigint NOT NULL DEFAULT 0,
    "AcqFees" numeric,
    "AmountFrom" numeric,
    "AmountTo" numeric,
    "BinFrom" text,
    "BinTo" text,
    "DateFrom" timestamp,
    "DateTo" timestamp,
    "MaxMDRLimits" numeric,
    "MDRCalculationMethod" integer,
    "MDRFlat" numeric,
    "MinMDRLimits" numeric,
    "TahweelScheme" integer
);

CREATE TABLE IF NOT EXISTS "ApprovalModuleAccess" (
    "PipelineOperation" integer NOT NULL DEFAULT 0,
    "UserId" integer NOT NULL DEFAULT 0,
    "Id" bigserial PRIMARY KEY
);

CREATE TABLE IF NOT EXISTS "ApprovalPipeline" (
    "Id" bigserial PRIMARY KEY,
    "ActionType" integer NOT NULL DEFAULT 0,
    "BankId" bigint NOT NULL DEFAULT 0,
    "CreationDate" timestamp NOT NULL DEFAULT now(),
    "MagicField" text,
    "MakerId" bigint,
    "OldDataUpdateSerialized" text,
    "OperationType" integer NOT NULL DEFAULT 0,
    "ParentId" bigint,
    "SerializedRequest" text,
    "Status" integer NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS "Audit" (
    "CreationDate" timestamp NOT NULL DEFAULT now(),
    "AuditId" serial PRIMARY KEY,
    "Data" text,
    "IpAddress" text,
    "SessionId" text,
    "UserId" integer NOT NULL DEFAULT 0,
    "UserName" text
);

CREATE TABLE IF NOT EXISTS "AuditactionLog" (
    "Id" bigserial PRIMARY KEY,
    "ActionDate" timestamp NOT NULL DEFAULT now(),
    "ActionName" text,
    "ActionType" integer NOT NULL DEFAULT 0,
    "ActionValue" text,
    "AuditId" integer NOT NULL DEFAULT 0,
    "BankId" bigint,
    "Destination" text,
    "OldDataUpdateSerialized" text,
    "OperationType" integer NOT NULL DEFAULT 0,
    "PipelineId" bigint
);

CREATE TABLE IF NOT EXISTS "Bank" (
    "Id" bigserial PRIMARY KEY,
    "Name" text
);

CREATE TABLE IF NOT EXISTS "BankConfiguration" (
    "BankId" bigint NOT NULL DEFAULT 0,
    "Id" bigserial PRIMARY KEY,
    "DigQR_IsmVisa" boolean NOT NULL DEFAULT false,
    "DigQR_IsTahweel" boolean NOT NULL DEFAULT false,
    "DomesticRoute" boolean NOT NULL DEFAULT false,
    "Ecommerce_ICS_IsMiGS" boolean NOT NULL DEFAULT false,
    "HostRefIdForNotification" integer,
    "HostRefIdForPoints" integer,
    "IsBenefit" boolean NOT NULL DEFAULT false,
    "IsDigQR" boolean NOT NULL DEFAULT false,
    "IsEcommerce" boolean NOT NULL DEFAULT false,
    "IsEcommerce_ICS" boolean NOT NULL DEFAULT false,
    "IsEcommerce_NPG" boolean NOT NULL DEFAULT false,
    "IsEcommerce_NPS" boolean NOT NULL DEFAULT false,
    "IsPayShield" boolean NOT NULL DEFAULT false,
    "IsPos" boolean NOT NULL DEFAULT false,
    "IsPos_ICS" boolean NOT NULL DEFAULT false,
    "IsPos_NPS" boolean NOT NULL DEFAULT false,
    "Pos_ICS_IsMiGS" boolean NOT NULL DEFAULT false,
    "AllowSendEmailUsingSMTP" boolean NOT NULL DEFAULT false,
    "SupportTicketEmail" text
);

CREATE TABLE IF NOT EXISTS "CommunicationLog" (
    "Id" bigserial PRIMARY KEY,
    "InternalRequest" text,
    "InternalResponse" text,
    "ExternalRequest" text,
    "ExternalResponse" text,
    "TransactionLogId" bigint,
    "TerminalNodeId" bigint,
    "MerchantRefId" integer,
    "MessageTypeId" integer,
    "MessageFormatId" integer,
    "MessageOriginId" integer,
    "BatchId" bigint,
    "HostId" bigint,
    "CommunicationDuration" bigint NOT NULL DEFAULT 0,
    "RequestDateTime" text,
    "ServiceName" text,
    "InternalRequestDateTime" text,
    "InternalResponseDateTime" text,
    "ExternalRequestDateTime" text,
    "ExternalResponseDateTime" text,
    "PWMSId" integer,
    "CreationDate" timestamp NOT NULL DEFAULT now()
);

CREATE TABLE IF NOT EXISTS "ConfParameter" (
    "BankId" bigint,
    "ParamName" text,
    "Id" serial PRIMARY KEY,
    "ParamValue" text
);

CREATE TABLE IF NOT EXISTS "Country" (
    "Name" text,
    "Id" bigserial PRIMARY KEY
);

CREATE TABLE IF NOT EXISTS "Currency" (
    "Describtion" text,
    "Id" bigserial PRIMARY KEY,
    "Name" text,
    "DecimalPlace" integer
);

CREATE TABLE IF NOT EXISTS "ExceptionLog" (
    "Id" bigserial PRIMARY KEY,
    "Message" text,
    "ExceptionType" text,
    "StackTrace" text,
    "CommunicationLogId" bigint NOT NULL DEFAULT 0,
    "ClientIpAddress" text,
    "CreationDate" timestamp NOT NULL DEFAULT now()
);

CREATE TABLE IF NOT EXISTS "ExportedFilesDownload" (
    "Id" bigserial PRIMARY KEY,
    "CreateDate" timestamp NOT NULL DEFAULT now(),
    "ExportFileFullPath" text,
    "ExportFileName" text,
    "Status" integer NOT NULL DEFAULT 0,
    "UpdateDate" timestamp NOT NULL DEFAULT now(),
    "UserId" integer NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS "Governorate" (
    "Name" text,
    "Id" bigserial PRIMARY KEY
);

CREATE TABLE IF NOT EXISTS "IssuancePlaceOffice" (
    "Name" text,
    "Id" bigserial PRIMARY KEY
);

CREATE TABLE IF NOT EXISTS "Lookup" (
    "Id" bigserial PRIMARY KEY,
    "Entity" text,
    "Value" text,
    "DisplayName" text,
    "DisplayNameAr" text,
    "BankId" bigint,
    "ParentId" bigint
);

CREATE TABLE IF NOT EXISTS "Merchant" (
    "AcquirerId" text,
    "Address1" text,
    "AggregatorId" integer,
    "AmountEnforce3DS" numeric,
    "BankId" bigint,
    "CategoryCodeId" bigint,
    "CountryId" bigint,
    "Enforce3DSecure" boolean NOT NULL DEFAULT false,
    "EPGAccountId" bigint,
    "IsAuthCapture" boolean NOT NULL DEFAULT false,
    "IsAuthCaptureCyberSource" boolean NOT NULL DEFAULT false,
    "IsAuthCaptureEPG" boolean NOT NULL DEFAULT false,
    "IsAuthCaptureMPGS" boolean NOT NULL DEFAULT false,
    "IsAuthCaptureOneShotMPGS" boolean NOT NULL DEFAULT false,
    "IsBenefit" boolean NOT NULL DEFAULT false,
    "IsCyberSource" boolean NOT NULL DEFAULT false,
    "IsDomesticRoute" boolean NOT NULL DEFAULT false,
    "IsEPG" boolean NOT NULL DEFAULT false,
    "IsInvoiceCloud" boolean NOT NULL DEFAULT false,
    "IsMeeza" boolean NOT NULL DEFAULT false,
    "IsMeezaPreAuth" boolean NOT NULL DEFAULT false,
    "IsMIGS" boolean NOT NULL DEFAULT false,
    "IsMPGS" boolean NOT NULL DEFAULT false,
    "IsmVisa" boolean NOT NULL DEFAULT false,
    "IsNPG" boolean NOT NULL DEFAULT false,
    "IsPayLink" boolean NOT NULL DEFAULT false,
    "IsPayShield" boolean NOT NULL DEFAULT false,
    "IsPresentment" boolean NOT NULL DEFAULT false,
    "IsR2PBulk" boolean NOT NULL DEFAULT false,
    "IsSetmVisaBinRange" boolean NOT NULL DEFAULT false,
    "IsSingleMessageForMeeza" boolean NOT NULL DEFAULT false,
    "IsSVAAccount" boolean NOT NULL DEFAULT false,
    "IsBankCommissionMerchant" boolean NOT NULL DEFAULT false,
    "IsTahweel" boolean NOT NULL DEFAULT false,
    "IsTerminalsActive" boolean NOT NULL DEFAULT false,
    "IsTouchPoint" boolean NOT NULL DEFAULT false,
    "IsUPG" boolean NOT NULL DEFAULT false,
    "Lang" text,
    "Lat" text,
    "MasterPathAccountId" bigint,
    "MerchantId" numeric NOT NULL DEFAULT 0,
    "MerchantName" text,
    "MerchantRefId" serial PRIMARY KEY,
    "MerchantSecureKey" text,
    "mVisaAccountId" bigint,
    "NotifySecretKey" text,
    "NotifyURL" text,
    "StateId" bigint,
    "TermsAndConditions" text,
    "TermsAndConditionsEnabled" boolean NOT NULL DEFAULT false,
    "TouchPointAccountId" bigint,
    "UPGAccountId" bigint,
    "WalletAccountId" bigint,
    "IsSettledByAggregator" boolean NOT NULL DEFAULT false,
    "Logo" bytea,
    "IsMoMoPay" boolean NOT NULL DEFAULT false,
    "MomoPayAccountId" bigint
);

CREATE TABLE IF NOT EXISTS "MerchantBranch" (
    "Id" bigserial PRIMARY KEY,
    "MerchantName" text
);

CREATE TABLE IF NOT EXISTS "MerchantCategoryCode" (
    "CatName" text,
    "Id" serial PRIMARY KEY
);

CREATE TABLE IF NOT EXISTS "MerchantDocument" (
    "FileName" text,
    "FilePath" text
);

CREATE TABLE IF NOT EXISTS "MomoPayAccount" (
    "EnableMomoQRGenerator" boolean NOT NULL DEFAULT false
);

CREATE TABLE IF NOT EXISTS "NotificationObject" (
    "BankName" text,
    "FullName" text,
    "MerchantId" numeric,
    "Password" text,
    "SystemName" text,
    "UserName" text,
    "UserRoleName" text
);

CREATE TABLE IF NOT EXISTS "ShadowBalanceAudit" (
    "AuditMessage" text,
    "CreateDate" timestamp NOT NULL DEFAULT now(),
    "MerchantRefId" integer NOT NULL DEFAULT 0,
    "MethodId" integer NOT NULL DEFAULT 0,
    "OriginalTrxnId" bigint NOT NULL DEFAULT 0,
    "TransactionTypeId" integer NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS "SmsLog" (
    "Id" bigserial PRIMARY KEY,
    "SMSAPIType" text,
    "MobileNumber" text,
    "Message" text,
    "Status" text,
    "BankId" bigint,
    "CreationDate" timestamp NOT NULL DEFAULT now()
);

CREATE TABLE IF NOT EXISTS "State" (
    "Name" text,
    "Id" bigserial PRIMARY KEY
);

CREATE TABLE IF NOT EXISTS "SystemEventLog" (
    "Id" bigserial PRIMARY KEY,
    "Message" text,
    "EventType" text,
    "CreationDate" timestamp NOT NULL DEFAULT now()
);

CREATE TABLE IF NOT EXISTS "Terminal" (
    "NodeId" bigserial PRIMARY KEY,
    "MerchantRefId" integer,
    "TerminalId" text,
    "Name" text,
    "TerminalTypeId" bigint
);

CREATE TABLE IF NOT EXISTS "TerminalMerchant" (
    "TerminalNodeId" bigint NOT NULL DEFAULT 0,
    "Id" bigserial PRIMARY KEY,
    "MerchantBranchId" bigint
);

CREATE TABLE IF NOT EXISTS "Transaction" (
    "AggregatorId" bigint,
    "Amount" numeric,
    "AuthCode" text,
    "CurrencyId" smallint,
    "Date" timestamp NOT NULL DEFAULT now(),
    "Email" text,
    "ExternalReceiptNo" text,
    "ExtraInformation" text,
    "ID" bigserial PRIMARY KEY,
    "InvoiceNumber" text,
    "MerchantBranchId" bigint,
    "MerchantId" numeric NOT NULL DEFAULT 0,
    "MerchantRefId" integer,
    "Mobile" text,
    "OrderId" text,
    "OriginalTxnId" bigint,
    "ReceiptToken" text,
    "ResponseCode" integer NOT NULL DEFAULT 0,
    "STAN" text,
    "TerminalId" text,
    "TerminalNodeId" bigint NOT NULL DEFAULT 0,
    "TxnTypeId" integer NOT NULL DEFAULT 0,
    "URN" text,
    "IsRefund" boolean NOT NULL DEFAULT false
);

CREATE TABLE IF NOT EXISTS "TransactionMDRInformation" (
    "MDRCalculateValue" numeric,
    "MDRValue" text,
    "MerchantMDRExpTemplateId" bigint,
    "AcqFees" numeric,
    "AmountFrom" numeric,
    "AmountTo" numeric,
    "BinFrom" text,
    "BinTo" text,
    "DateFrom" timestamp,
    "DateTo" timestamp,
    "MaxMDRLimits" numeric,
    "MDRCalculationMethod" integer,
    "MDRFlat" numeric,
    "MinMDRLimits" numeric,
    "TahweelScheme" integer
);

CREATE TABLE IF NOT EXISTS "TransactionTypes" (
    "IsRefund" boolean NOT NULL DEFAULT false,
    "TransactionTypeId" integer NOT NULL DEFAULT 0,
    "DisplayName" text
);

CREATE TABLE IF NOT EXISTS "UPGAccountData" (
    "DigitalQRTerminalId" bigint,
    "IsDigitalQR" boolean NOT NULL DEFAULT false,
    "IsMeezaDigitalEnabled" boolean NOT NULL DEFAULT false,
    "IsmVisaEnabled" boolean NOT NULL DEFAULT false,
    "SecretKey" text,
    "SecureKeyForUPG" text,
    "UPGMerchantId" bigint,
    "WebTerminalId" bigint
);

CREATE TABLE IF NOT EXISTS "UpdateShadowBalance" (
    "CurrentRunningCRCount" text,
    "TransactionLimitStatus" integer NOT NULL DEFAULT 0,
    "TrxnStatus" boolean NOT NULL DEFAULT false,
    "NewRunningCRCount" text,
    "CurrentBalance" numeric NOT NULL DEFAULT 0,
    "CurrentRunningCR" numeric NOT NULL DEFAULT 0,
    "CurrentRunningDR" numeric NOT NULL DEFAULT 0,
    "NewRunningCR" numeric NOT NULL DEFAULT 0,
    "NewRunningDR" numeric NOT NULL DEFAULT 0,
    "OldBalance" numeric NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS "UserProfile" (
    "BankId" bigint,
    "CurrentSessionId" text,
    "LastActivityDate" timestamp,
    "UserId" serial PRIMARY KEY,
    "UserName" text,
    "UserType" text
);

-- Seed rows that the jobs need to start: the configuration parameters the framework reads, and lookups.
INSERT INTO "ConfParameter" ("ParamName", "ParamValue")
SELECT v.name, v.value FROM (VALUES ('LogOutTimeOut', '30'), ('MaintenanceMode', 'false'), ('DefaultCurrency', '818')) AS v(name, value)
WHERE NOT EXISTS (SELECT 1 FROM "ConfParameter" c WHERE c."ParamName" = v.name AND c."BankId" IS NULL);

INSERT INTO "Currency" ("Id", "Name", "DecimalPlace")
SELECT 818, 'EGP', 2 WHERE NOT EXISTS (SELECT 1 FROM "Currency" WHERE "Id" = 818);

INSERT INTO "Lookup" ("Entity", "Value", "DisplayName", "DisplayNameAr")
SELECT v.entity, v.value, v.name, v.name_ar FROM (VALUES
    ('BenefitType', '101', 'Benefit Debit', NULL),
    ('BenefitType', '102', 'Benefit Credit', NULL),
    ('BenefitType', '105', 'Benefit Test Card', NULL),
    ('UserGroup', '1', 'Administrator', NULL),
    ('UserGroup', '2', 'Maker', NULL),
    ('UserGroup', '3', 'Approver', NULL)) AS v(entity, value, name, name_ar)
WHERE NOT EXISTS (SELECT 1 FROM "Lookup" l WHERE l."Entity" = v.entity AND l."Value" = v.value);
