-- Schema of the SOLRANEX back end: one table per entity class of Common.DbPropertyLayer, one column per property.
-- Applied by SchemaManager.EnsureSchema at start; tables that exist are left as they are.

CREATE TABLE IF NOT EXISTS "AMSBalance" (
    "AMSBalanceId" bigserial PRIMARY KEY,
    "Balance" bigint NOT NULL DEFAULT 0,
    "LastUpdateDate" timestamp NOT NULL DEFAULT now(),
    "MaxBalanceLimit" numeric,
    "MerchantRefID" integer NOT NULL DEFAULT 0
);
ALTER TABLE "AMSBalance" ADD COLUMN IF NOT EXISTS "Balance" bigint NOT NULL DEFAULT 0;
ALTER TABLE "AMSBalance" ADD COLUMN IF NOT EXISTS "LastUpdateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "AMSBalance" ADD COLUMN IF NOT EXISTS "MaxBalanceLimit" numeric;
ALTER TABLE "AMSBalance" ADD COLUMN IF NOT EXISTS "MerchantRefID" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "AMSBalanceAudit" (
    "Id" bigserial PRIMARY KEY,
    "AMSBalanceId" bigint NOT NULL DEFAULT 0,
    "AuditMessage" text,
    "CreateDate" timestamp NOT NULL DEFAULT now()
);
ALTER TABLE "AMSBalanceAudit" ADD COLUMN IF NOT EXISTS "AMSBalanceId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "AMSBalanceAudit" ADD COLUMN IF NOT EXISTS "AuditMessage" text;
ALTER TABLE "AMSBalanceAudit" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp NOT NULL DEFAULT now();

CREATE TABLE IF NOT EXISTS "AMSTransactions" (
    "AcqFees" numeric NOT NULL DEFAULT 0,
    "Amount" numeric NOT NULL DEFAULT 0,
    "AMSTransactionId" serial PRIMARY KEY,
    "ConsumerAmount" numeric,
    "ConvFees" numeric NOT NULL DEFAULT 0,
    "CRDRType" integer NOT NULL DEFAULT 0,
    "CreateDateTime" timestamp,
    "IsSettled" boolean NOT NULL DEFAULT false,
    "IsWithdrawal" boolean NOT NULL DEFAULT false,
    "MDRCalcValue" numeric NOT NULL DEFAULT 0,
    "MerchantRefID" integer,
    "NetAmount" numeric NOT NULL DEFAULT 0,
    "Tips" numeric NOT NULL DEFAULT 0,
    "TransactionTypeId" integer NOT NULL DEFAULT 0,
    "TxnId" bigint NOT NULL DEFAULT 0,
    "UpdateDateTime" timestamp NOT NULL DEFAULT now(),
    "IsSuspect" boolean NOT NULL DEFAULT false,
    "ExternalReferenceId" text
);
ALTER TABLE "AMSTransactions" ADD COLUMN IF NOT EXISTS "AcqFees" numeric NOT NULL DEFAULT 0;
ALTER TABLE "AMSTransactions" ADD COLUMN IF NOT EXISTS "Amount" numeric NOT NULL DEFAULT 0;
ALTER TABLE "AMSTransactions" ADD COLUMN IF NOT EXISTS "ConsumerAmount" numeric;
ALTER TABLE "AMSTransactions" ADD COLUMN IF NOT EXISTS "ConvFees" numeric NOT NULL DEFAULT 0;
ALTER TABLE "AMSTransactions" ADD COLUMN IF NOT EXISTS "CRDRType" integer NOT NULL DEFAULT 0;
ALTER TABLE "AMSTransactions" ADD COLUMN IF NOT EXISTS "CreateDateTime" timestamp;
ALTER TABLE "AMSTransactions" ADD COLUMN IF NOT EXISTS "IsSettled" boolean NOT NULL DEFAULT false;
ALTER TABLE "AMSTransactions" ADD COLUMN IF NOT EXISTS "IsWithdrawal" boolean NOT NULL DEFAULT false;
ALTER TABLE "AMSTransactions" ADD COLUMN IF NOT EXISTS "MDRCalcValue" numeric NOT NULL DEFAULT 0;
ALTER TABLE "AMSTransactions" ADD COLUMN IF NOT EXISTS "MerchantRefID" integer;
ALTER TABLE "AMSTransactions" ADD COLUMN IF NOT EXISTS "NetAmount" numeric NOT NULL DEFAULT 0;
ALTER TABLE "AMSTransactions" ADD COLUMN IF NOT EXISTS "Tips" numeric NOT NULL DEFAULT 0;
ALTER TABLE "AMSTransactions" ADD COLUMN IF NOT EXISTS "TransactionTypeId" integer NOT NULL DEFAULT 0;
ALTER TABLE "AMSTransactions" ADD COLUMN IF NOT EXISTS "TxnId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "AMSTransactions" ADD COLUMN IF NOT EXISTS "UpdateDateTime" timestamp NOT NULL DEFAULT now();
ALTER TABLE "AMSTransactions" ADD COLUMN IF NOT EXISTS "IsSuspect" boolean NOT NULL DEFAULT false;
ALTER TABLE "AMSTransactions" ADD COLUMN IF NOT EXISTS "ExternalReferenceId" text;

CREATE TABLE IF NOT EXISTS "AMSTransactionsAudit" (
    "Id" bigserial PRIMARY KEY,
    "AMSTxnID" integer NOT NULL DEFAULT 0,
    "AuditMessage" text,
    "CreateDateTime" timestamp NOT NULL DEFAULT now(),
    "TrxnId" bigint
);
ALTER TABLE "AMSTransactionsAudit" ADD COLUMN IF NOT EXISTS "AMSTxnID" integer NOT NULL DEFAULT 0;
ALTER TABLE "AMSTransactionsAudit" ADD COLUMN IF NOT EXISTS "AuditMessage" text;
ALTER TABLE "AMSTransactionsAudit" ADD COLUMN IF NOT EXISTS "CreateDateTime" timestamp NOT NULL DEFAULT now();
ALTER TABLE "AMSTransactionsAudit" ADD COLUMN IF NOT EXISTS "TrxnId" bigint;

CREATE TABLE IF NOT EXISTS "AggAMSTransaction" (
    "WithdrawalAMSId" integer,
    "CurrencyID" smallint,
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
ALTER TABLE "AggAMSTransaction" ADD COLUMN IF NOT EXISTS "WithdrawalAMSId" integer;
ALTER TABLE "AggAMSTransaction" ADD COLUMN IF NOT EXISTS "CurrencyID" smallint;
ALTER TABLE "AggAMSTransaction" ADD COLUMN IF NOT EXISTS "AcqFees" numeric NOT NULL DEFAULT 0;
ALTER TABLE "AggAMSTransaction" ADD COLUMN IF NOT EXISTS "Amount" numeric NOT NULL DEFAULT 0;
ALTER TABLE "AggAMSTransaction" ADD COLUMN IF NOT EXISTS "ConsumerAmount" numeric;
ALTER TABLE "AggAMSTransaction" ADD COLUMN IF NOT EXISTS "ConvFees" numeric NOT NULL DEFAULT 0;
ALTER TABLE "AggAMSTransaction" ADD COLUMN IF NOT EXISTS "CRDRType" integer NOT NULL DEFAULT 0;
ALTER TABLE "AggAMSTransaction" ADD COLUMN IF NOT EXISTS "CreateDateTime" timestamp NOT NULL DEFAULT now();
ALTER TABLE "AggAMSTransaction" ADD COLUMN IF NOT EXISTS "IsSettled" boolean NOT NULL DEFAULT false;
ALTER TABLE "AggAMSTransaction" ADD COLUMN IF NOT EXISTS "IsWithdrawal" boolean NOT NULL DEFAULT false;
ALTER TABLE "AggAMSTransaction" ADD COLUMN IF NOT EXISTS "MDRCalcValue" numeric NOT NULL DEFAULT 0;
ALTER TABLE "AggAMSTransaction" ADD COLUMN IF NOT EXISTS "MerchantRefID" integer NOT NULL DEFAULT 0;
ALTER TABLE "AggAMSTransaction" ADD COLUMN IF NOT EXISTS "NetAmount" numeric NOT NULL DEFAULT 0;
ALTER TABLE "AggAMSTransaction" ADD COLUMN IF NOT EXISTS "Tips" numeric NOT NULL DEFAULT 0;
ALTER TABLE "AggAMSTransaction" ADD COLUMN IF NOT EXISTS "TransactionTypeId" integer NOT NULL DEFAULT 0;
ALTER TABLE "AggAMSTransaction" ADD COLUMN IF NOT EXISTS "TxnId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "AggAMSTransaction" ADD COLUMN IF NOT EXISTS "UpdateDateTime" timestamp NOT NULL DEFAULT now();

CREATE TABLE IF NOT EXISTS "AggTransactionMDR" (
    "Id" bigserial PRIMARY KEY,
    "CalculatedValue" numeric,
    "MDRValue" numeric,
    "TransactionId" bigint NOT NULL DEFAULT 0,
    "AcqFees" numeric,
    "AmountFrom" numeric,
    "AmountTo" numeric,
    "BinFrom" text,
    "BinTo" text,
    "DateFrom" timestamp,
    "DateTo" timestamp,
    "MaxMDRLimits" numeric,
    "MDRCalculationMethod" text,
    "MDRFlat" numeric,
    "MinMDRLimits" numeric,
    "TahweelScheme" integer
);
ALTER TABLE "AggTransactionMDR" ADD COLUMN IF NOT EXISTS "CalculatedValue" numeric;
ALTER TABLE "AggTransactionMDR" ADD COLUMN IF NOT EXISTS "MDRValue" numeric;
ALTER TABLE "AggTransactionMDR" ADD COLUMN IF NOT EXISTS "TransactionId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "AggTransactionMDR" ADD COLUMN IF NOT EXISTS "AcqFees" numeric;
ALTER TABLE "AggTransactionMDR" ADD COLUMN IF NOT EXISTS "AmountFrom" numeric;
ALTER TABLE "AggTransactionMDR" ADD COLUMN IF NOT EXISTS "AmountTo" numeric;
ALTER TABLE "AggTransactionMDR" ADD COLUMN IF NOT EXISTS "BinFrom" text;
ALTER TABLE "AggTransactionMDR" ADD COLUMN IF NOT EXISTS "BinTo" text;
ALTER TABLE "AggTransactionMDR" ADD COLUMN IF NOT EXISTS "DateFrom" timestamp;
ALTER TABLE "AggTransactionMDR" ADD COLUMN IF NOT EXISTS "DateTo" timestamp;
ALTER TABLE "AggTransactionMDR" ADD COLUMN IF NOT EXISTS "MaxMDRLimits" numeric;
ALTER TABLE "AggTransactionMDR" ADD COLUMN IF NOT EXISTS "MDRCalculationMethod" text;
ALTER TABLE "AggTransactionMDR" ADD COLUMN IF NOT EXISTS "MDRFlat" numeric;
ALTER TABLE "AggTransactionMDR" ADD COLUMN IF NOT EXISTS "MinMDRLimits" numeric;
ALTER TABLE "AggTransactionMDR" ADD COLUMN IF NOT EXISTS "TahweelScheme" integer;

CREATE TABLE IF NOT EXISTS "AggregatorAccount" (
    "Id" bigserial PRIMARY KEY,
    "AccountId" text,
    "AccountName" text
);
ALTER TABLE "AggregatorAccount" ADD COLUMN IF NOT EXISTS "AccountId" text;
ALTER TABLE "AggregatorAccount" ADD COLUMN IF NOT EXISTS "AccountName" text;

CREATE TABLE IF NOT EXISTS "ApplePayAccount" (
    "InternalMerchantIdentifier" text,
    "Id" serial PRIMARY KEY
);
ALTER TABLE "ApplePayAccount" ADD COLUMN IF NOT EXISTS "InternalMerchantIdentifier" text;

CREATE TABLE IF NOT EXISTS "ApplicationVersion" (
    "BankId" bigint,
    "VersionNo" text,
    "Id" serial PRIMARY KEY,
    "TerminalType_Id" integer NOT NULL DEFAULT 0
);
ALTER TABLE "ApplicationVersion" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "ApplicationVersion" ADD COLUMN IF NOT EXISTS "VersionNo" text;
ALTER TABLE "ApplicationVersion" ADD COLUMN IF NOT EXISTS "TerminalType_Id" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "ApprovalBatch" (
    "AMSId" integer,
    "ID" bigserial PRIMARY KEY,
    "IsSettle" boolean NOT NULL DEFAULT false,
    "CheckerId" integer NOT NULL DEFAULT 0,
    "MakerId" bigint NOT NULL DEFAULT 0,
    "ParentId" bigint,
    "RejectReason" text,
    "Status" integer NOT NULL DEFAULT 0,
    "UpdateDate" timestamp NOT NULL DEFAULT now()
);
ALTER TABLE "ApprovalBatch" ADD COLUMN IF NOT EXISTS "AMSId" integer;
ALTER TABLE "ApprovalBatch" ADD COLUMN IF NOT EXISTS "IsSettle" boolean NOT NULL DEFAULT false;
ALTER TABLE "ApprovalBatch" ADD COLUMN IF NOT EXISTS "CheckerId" integer NOT NULL DEFAULT 0;
ALTER TABLE "ApprovalBatch" ADD COLUMN IF NOT EXISTS "MakerId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "ApprovalBatch" ADD COLUMN IF NOT EXISTS "ParentId" bigint;
ALTER TABLE "ApprovalBatch" ADD COLUMN IF NOT EXISTS "RejectReason" text;
ALTER TABLE "ApprovalBatch" ADD COLUMN IF NOT EXISTS "Status" integer NOT NULL DEFAULT 0;
ALTER TABLE "ApprovalBatch" ADD COLUMN IF NOT EXISTS "UpdateDate" timestamp NOT NULL DEFAULT now();

CREATE TABLE IF NOT EXISTS "ApprovalBatchDetail" (
    "ID" bigserial PRIMARY KEY,
    "BatchId" bigint NOT NULL DEFAULT 0,
    "AMSTransactionId" integer NOT NULL DEFAULT 0,
    "StatusId" integer NOT NULL DEFAULT 0
);
ALTER TABLE "ApprovalBatchDetail" ADD COLUMN IF NOT EXISTS "BatchId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "ApprovalBatchDetail" ADD COLUMN IF NOT EXISTS "AMSTransactionId" integer NOT NULL DEFAULT 0;
ALTER TABLE "ApprovalBatchDetail" ADD COLUMN IF NOT EXISTS "StatusId" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "ApprovalModuleAccess" (
    "PipelineOperation" integer NOT NULL DEFAULT 0,
    "UserId" integer NOT NULL DEFAULT 0,
    "Id" bigserial PRIMARY KEY
);
ALTER TABLE "ApprovalModuleAccess" ADD COLUMN IF NOT EXISTS "PipelineOperation" integer NOT NULL DEFAULT 0;
ALTER TABLE "ApprovalModuleAccess" ADD COLUMN IF NOT EXISTS "UserId" integer NOT NULL DEFAULT 0;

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
ALTER TABLE "ApprovalPipeline" ADD COLUMN IF NOT EXISTS "ActionType" integer NOT NULL DEFAULT 0;
ALTER TABLE "ApprovalPipeline" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "ApprovalPipeline" ADD COLUMN IF NOT EXISTS "CreationDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "ApprovalPipeline" ADD COLUMN IF NOT EXISTS "MagicField" text;
ALTER TABLE "ApprovalPipeline" ADD COLUMN IF NOT EXISTS "MakerId" bigint;
ALTER TABLE "ApprovalPipeline" ADD COLUMN IF NOT EXISTS "OldDataUpdateSerialized" text;
ALTER TABLE "ApprovalPipeline" ADD COLUMN IF NOT EXISTS "OperationType" integer NOT NULL DEFAULT 0;
ALTER TABLE "ApprovalPipeline" ADD COLUMN IF NOT EXISTS "ParentId" bigint;
ALTER TABLE "ApprovalPipeline" ADD COLUMN IF NOT EXISTS "SerializedRequest" text;
ALTER TABLE "ApprovalPipeline" ADD COLUMN IF NOT EXISTS "Status" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "Audit" (
    "CreationDate" timestamp NOT NULL DEFAULT now(),
    "AuditId" serial PRIMARY KEY,
    "Data" text,
    "IpAddress" text,
    "SessionId" text,
    "UserId" integer NOT NULL DEFAULT 0,
    "UserName" text
);
ALTER TABLE "Audit" ADD COLUMN IF NOT EXISTS "CreationDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "Audit" ADD COLUMN IF NOT EXISTS "Data" text;
ALTER TABLE "Audit" ADD COLUMN IF NOT EXISTS "IpAddress" text;
ALTER TABLE "Audit" ADD COLUMN IF NOT EXISTS "SessionId" text;
ALTER TABLE "Audit" ADD COLUMN IF NOT EXISTS "UserId" integer NOT NULL DEFAULT 0;
ALTER TABLE "Audit" ADD COLUMN IF NOT EXISTS "UserName" text;

CREATE TABLE IF NOT EXISTS "AuditConfigurationChangeAction" (
    "Id" serial PRIMARY KEY,
    "ActionDate" timestamp NOT NULL DEFAULT now(),
    "ActionName" text,
    "ActionValue" text,
    "AuditId" integer NOT NULL DEFAULT 0,
    "ConfigurationProfileId" integer NOT NULL DEFAULT 0,
    "NewValue" text,
    "OldValue" text,
    "ParameterId" integer NOT NULL DEFAULT 0
);
ALTER TABLE "AuditConfigurationChangeAction" ADD COLUMN IF NOT EXISTS "ActionDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "AuditConfigurationChangeAction" ADD COLUMN IF NOT EXISTS "ActionName" text;
ALTER TABLE "AuditConfigurationChangeAction" ADD COLUMN IF NOT EXISTS "ActionValue" text;
ALTER TABLE "AuditConfigurationChangeAction" ADD COLUMN IF NOT EXISTS "AuditId" integer NOT NULL DEFAULT 0;
ALTER TABLE "AuditConfigurationChangeAction" ADD COLUMN IF NOT EXISTS "ConfigurationProfileId" integer NOT NULL DEFAULT 0;
ALTER TABLE "AuditConfigurationChangeAction" ADD COLUMN IF NOT EXISTS "NewValue" text;
ALTER TABLE "AuditConfigurationChangeAction" ADD COLUMN IF NOT EXISTS "OldValue" text;
ALTER TABLE "AuditConfigurationChangeAction" ADD COLUMN IF NOT EXISTS "ParameterId" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "AuditDetailsLog" (
    "ActionDate" timestamp,
    "ActionType" integer,
    "ActionValue" text,
    "AuditLogId" bigint NOT NULL DEFAULT 0,
    "CheckerName" text,
    "DestinationName" text,
    "IPAddress" text,
    "OldDataUpdateSerialized" text,
    "OperationType" integer,
    "TotalCount" integer NOT NULL DEFAULT 0,
    "UserName" text
);
ALTER TABLE "AuditDetailsLog" ADD COLUMN IF NOT EXISTS "ActionDate" timestamp;
ALTER TABLE "AuditDetailsLog" ADD COLUMN IF NOT EXISTS "ActionType" integer;
ALTER TABLE "AuditDetailsLog" ADD COLUMN IF NOT EXISTS "ActionValue" text;
ALTER TABLE "AuditDetailsLog" ADD COLUMN IF NOT EXISTS "AuditLogId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "AuditDetailsLog" ADD COLUMN IF NOT EXISTS "CheckerName" text;
ALTER TABLE "AuditDetailsLog" ADD COLUMN IF NOT EXISTS "DestinationName" text;
ALTER TABLE "AuditDetailsLog" ADD COLUMN IF NOT EXISTS "IPAddress" text;
ALTER TABLE "AuditDetailsLog" ADD COLUMN IF NOT EXISTS "OldDataUpdateSerialized" text;
ALTER TABLE "AuditDetailsLog" ADD COLUMN IF NOT EXISTS "OperationType" integer;
ALTER TABLE "AuditDetailsLog" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "AuditDetailsLog" ADD COLUMN IF NOT EXISTS "UserName" text;

CREATE TABLE IF NOT EXISTS "AuditSessionReport" (
    "AuditCounts" integer NOT NULL DEFAULT 0,
    "MaxActionDate" timestamp NOT NULL DEFAULT now(),
    "MinActionDate" timestamp NOT NULL DEFAULT now(),
    "TotalCount" integer NOT NULL DEFAULT 0,
    "UserName" text
);
ALTER TABLE "AuditSessionReport" ADD COLUMN IF NOT EXISTS "AuditCounts" integer NOT NULL DEFAULT 0;
ALTER TABLE "AuditSessionReport" ADD COLUMN IF NOT EXISTS "MaxActionDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "AuditSessionReport" ADD COLUMN IF NOT EXISTS "MinActionDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "AuditSessionReport" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "AuditSessionReport" ADD COLUMN IF NOT EXISTS "UserName" text;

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
    "PipelineId" bigint,
    "AuditLogId" text,
    "CheckerName" text,
    "DestinationName" text,
    "IPAddress" text,
    "TotalCount" integer NOT NULL DEFAULT 0,
    "UserName" text
);
ALTER TABLE "AuditactionLog" ADD COLUMN IF NOT EXISTS "ActionDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "AuditactionLog" ADD COLUMN IF NOT EXISTS "ActionName" text;
ALTER TABLE "AuditactionLog" ADD COLUMN IF NOT EXISTS "ActionType" integer NOT NULL DEFAULT 0;
ALTER TABLE "AuditactionLog" ADD COLUMN IF NOT EXISTS "ActionValue" text;
ALTER TABLE "AuditactionLog" ADD COLUMN IF NOT EXISTS "AuditId" integer NOT NULL DEFAULT 0;
ALTER TABLE "AuditactionLog" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "AuditactionLog" ADD COLUMN IF NOT EXISTS "Destination" text;
ALTER TABLE "AuditactionLog" ADD COLUMN IF NOT EXISTS "OldDataUpdateSerialized" text;
ALTER TABLE "AuditactionLog" ADD COLUMN IF NOT EXISTS "OperationType" integer NOT NULL DEFAULT 0;
ALTER TABLE "AuditactionLog" ADD COLUMN IF NOT EXISTS "PipelineId" bigint;
ALTER TABLE "AuditactionLog" ADD COLUMN IF NOT EXISTS "AuditLogId" text;
ALTER TABLE "AuditactionLog" ADD COLUMN IF NOT EXISTS "CheckerName" text;
ALTER TABLE "AuditactionLog" ADD COLUMN IF NOT EXISTS "DestinationName" text;
ALTER TABLE "AuditactionLog" ADD COLUMN IF NOT EXISTS "IPAddress" text;
ALTER TABLE "AuditactionLog" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "AuditactionLog" ADD COLUMN IF NOT EXISTS "UserName" text;

CREATE TABLE IF NOT EXISTS "Bank" (
    "Code" text,
    "Id" bigserial PRIMARY KEY,
    "Name" text,
    "IsActive" boolean NOT NULL DEFAULT false,
    "Logo" bytea,
    "InsertionDate" timestamp NOT NULL DEFAULT now(),
    "IsUnThemedQREnabled" boolean NOT NULL DEFAULT false,
    "LastSettCycleDate" timestamp,
    "LastSettCycleNum" integer NOT NULL DEFAULT 0
);
ALTER TABLE "Bank" ADD COLUMN IF NOT EXISTS "Code" text;
ALTER TABLE "Bank" ADD COLUMN IF NOT EXISTS "Name" text;
ALTER TABLE "Bank" ADD COLUMN IF NOT EXISTS "IsActive" boolean NOT NULL DEFAULT false;
ALTER TABLE "Bank" ADD COLUMN IF NOT EXISTS "Logo" bytea;
ALTER TABLE "Bank" ADD COLUMN IF NOT EXISTS "InsertionDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "Bank" ADD COLUMN IF NOT EXISTS "IsUnThemedQREnabled" boolean NOT NULL DEFAULT false;
ALTER TABLE "Bank" ADD COLUMN IF NOT EXISTS "LastSettCycleDate" timestamp;
ALTER TABLE "Bank" ADD COLUMN IF NOT EXISTS "LastSettCycleNum" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "BankBinOnus" (
    "Id" bigserial PRIMARY KEY,
    "BankId" bigint NOT NULL DEFAULT 0,
    "Bin" text
);
ALTER TABLE "BankBinOnus" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BankBinOnus" ADD COLUMN IF NOT EXISTS "Bin" text;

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
    "SupportTicketEmail" text,
    "IsDisputeEnabled" boolean NOT NULL DEFAULT false,
    "Ecommerce_ICS_IsBankHost" boolean NOT NULL DEFAULT false,
    "mVisaBin" text,
    "Pos_ICS_IsBankHost" boolean NOT NULL DEFAULT false,
    "DomainNames" text,
    "EncryptTo" text,
    "IsApplePay" boolean NOT NULL DEFAULT false,
    "PartnerMerchantName" text,
    "YallaPay" boolean NOT NULL DEFAULT false,
    "IsMerchantApp" boolean NOT NULL DEFAULT false,
    "IsMobileSDK" boolean NOT NULL DEFAULT false,
    "VPOSEnabled" boolean NOT NULL DEFAULT false,
    "IgnoreDMCardNotPresent" boolean NOT NULL DEFAULT false,
    "IgnoreDMCardPresent" boolean NOT NULL DEFAULT false,
    "NPGECommerceAcquirerCode" text,
    "NPSECommerceAcquirerCode" text,
    "NPSPOSAcquirerCode" text,
    "mVisaAcquirerCode" text
);
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "DigQR_IsmVisa" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "DigQR_IsTahweel" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "DomesticRoute" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "Ecommerce_ICS_IsMiGS" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "HostRefIdForNotification" integer;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "HostRefIdForPoints" integer;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "IsBenefit" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "IsDigQR" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "IsEcommerce" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "IsEcommerce_ICS" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "IsEcommerce_NPG" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "IsEcommerce_NPS" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "IsPayShield" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "IsPos" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "IsPos_ICS" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "IsPos_NPS" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "Pos_ICS_IsMiGS" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "AllowSendEmailUsingSMTP" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "SupportTicketEmail" text;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "IsDisputeEnabled" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "Ecommerce_ICS_IsBankHost" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "mVisaBin" text;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "Pos_ICS_IsBankHost" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "DomainNames" text;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "EncryptTo" text;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "IsApplePay" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "PartnerMerchantName" text;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "YallaPay" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "IsMerchantApp" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "IsMobileSDK" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "VPOSEnabled" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "IgnoreDMCardNotPresent" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "IgnoreDMCardPresent" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "NPGECommerceAcquirerCode" text;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "NPSECommerceAcquirerCode" text;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "NPSPOSAcquirerCode" text;
ALTER TABLE "BankConfiguration" ADD COLUMN IF NOT EXISTS "mVisaAcquirerCode" text;

CREATE TABLE IF NOT EXISTS "BankGroup" (
    "Id" bigserial PRIMARY KEY,
    "BankId" bigint NOT NULL DEFAULT 0,
    "Name" text,
    "AutoSettlementDays" integer NOT NULL DEFAULT 0
);
ALTER TABLE "BankGroup" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BankGroup" ADD COLUMN IF NOT EXISTS "Name" text;
ALTER TABLE "BankGroup" ADD COLUMN IF NOT EXISTS "AutoSettlementDays" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "BankHost" (
    "Id" serial PRIMARY KEY,
    "BankId" bigint NOT NULL DEFAULT 0,
    "HostRefId" integer NOT NULL DEFAULT 0
);
ALTER TABLE "BankHost" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BankHost" ADD COLUMN IF NOT EXISTS "HostRefId" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "BankMDRExceptional" (
    "Id" bigserial PRIMARY KEY,
    "MDRTemplateId" bigint NOT NULL DEFAULT 0,
    "ChanelId" integer NOT NULL DEFAULT 0,
    "IsDeleted" boolean NOT NULL DEFAULT false,
    "RuleOrder" text,
    "TerminalTypeId" integer NOT NULL DEFAULT 0,
    "AmountFrom" text,
    "AmountTo" text,
    "BinFrom" text,
    "BinTo" text,
    "DateFrom" text,
    "DateTo" text,
    "InstallmentMonths" text,
    "MaxMDRLimits" text,
    "MDRFlat" text,
    "MDRGuid" uuid,
    "MDRValue" text,
    "MerchantCatCodeId" text,
    "MerchantId" text,
    "MerchantMDRExpTemplateId" bigint NOT NULL DEFAULT 0,
    "MinMDRLimits" text,
    "IsAmountRule" boolean NOT NULL DEFAULT false,
    "IsBinRule" boolean NOT NULL DEFAULT false,
    "IsInstallment" boolean NOT NULL DEFAULT false,
    "IsMCCRule" boolean NOT NULL DEFAULT false,
    "IsMIDRule" boolean NOT NULL DEFAULT false,
    "IsSeasonalRule" boolean NOT NULL DEFAULT false
);
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "MDRTemplateId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "ChanelId" integer NOT NULL DEFAULT 0;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "IsDeleted" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "RuleOrder" text;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "TerminalTypeId" integer NOT NULL DEFAULT 0;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "AmountFrom" text;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "AmountTo" text;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "BinFrom" text;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "BinTo" text;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "DateFrom" text;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "DateTo" text;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "InstallmentMonths" text;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "MaxMDRLimits" text;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "MDRFlat" text;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "MDRGuid" uuid;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "MDRValue" text;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "MerchantCatCodeId" text;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "MerchantId" text;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "MerchantMDRExpTemplateId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "MinMDRLimits" text;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "IsAmountRule" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "IsBinRule" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "IsInstallment" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "IsMCCRule" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "IsMIDRule" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankMDRExceptional" ADD COLUMN IF NOT EXISTS "IsSeasonalRule" boolean NOT NULL DEFAULT false;

CREATE TABLE IF NOT EXISTS "BankMDRTemplate" (
    "Id" bigserial PRIMARY KEY,
    "BankId" bigint NOT NULL DEFAULT 0,
    "Name" text,
    "TerminalTypeId" integer NOT NULL DEFAULT 0
);
ALTER TABLE "BankMDRTemplate" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BankMDRTemplate" ADD COLUMN IF NOT EXISTS "Name" text;
ALTER TABLE "BankMDRTemplate" ADD COLUMN IF NOT EXISTS "TerminalTypeId" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "BankSVADetailsReport" (
    "Id" bigserial PRIMARY KEY,
    "BankId" bigint,
    "SVADate" timestamp,
    "TransactionType" text,
    "Value" text,
    "Volume" text
);
ALTER TABLE "BankSVADetailsReport" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "BankSVADetailsReport" ADD COLUMN IF NOT EXISTS "SVADate" timestamp;
ALTER TABLE "BankSVADetailsReport" ADD COLUMN IF NOT EXISTS "TransactionType" text;
ALTER TABLE "BankSVADetailsReport" ADD COLUMN IF NOT EXISTS "Value" text;
ALTER TABLE "BankSVADetailsReport" ADD COLUMN IF NOT EXISTS "Volume" text;

CREATE TABLE IF NOT EXISTS "BankSVANodeReport" (
    "Id" bigserial PRIMARY KEY,
    "BankId" bigint,
    "ClosingBalance" text,
    "FundMovement" text,
    "OpeningBalance" text,
    "SVADate" timestamp
);
ALTER TABLE "BankSVANodeReport" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "BankSVANodeReport" ADD COLUMN IF NOT EXISTS "ClosingBalance" text;
ALTER TABLE "BankSVANodeReport" ADD COLUMN IF NOT EXISTS "FundMovement" text;
ALTER TABLE "BankSVANodeReport" ADD COLUMN IF NOT EXISTS "OpeningBalance" text;
ALTER TABLE "BankSVANodeReport" ADD COLUMN IF NOT EXISTS "SVADate" timestamp;

CREATE TABLE IF NOT EXISTS "BenefitAccount" (
    "Id" serial PRIMARY KEY
);


CREATE TABLE IF NOT EXISTS "BenefitError" (
    "Error" text,
    "LogId" bigserial PRIMARY KEY,
    "Id" text,
    "CreationDate" timestamp NOT NULL DEFAULT now(),
    "PaymentId" text
);
ALTER TABLE "BenefitError" ADD COLUMN IF NOT EXISTS "Error" text;
ALTER TABLE "BenefitError" ADD COLUMN IF NOT EXISTS "Id" text;
ALTER TABLE "BenefitError" ADD COLUMN IF NOT EXISTS "CreationDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "BenefitError" ADD COLUMN IF NOT EXISTS "PaymentId" text;

CREATE TABLE IF NOT EXISTS "BillingHistoryFiles" (
    "Id" bigserial PRIMARY KEY,
    "BankId" bigint NOT NULL DEFAULT 0,
    "CreateDate" timestamp NOT NULL DEFAULT now(),
    "FileContent" text,
    "FileDataSerialized" text,
    "InvoiceNumber" integer,
    "SettlementDate" timestamp NOT NULL DEFAULT now(),
    "SettlementTypeId" integer NOT NULL DEFAULT 0
);
ALTER TABLE "BillingHistoryFiles" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BillingHistoryFiles" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "BillingHistoryFiles" ADD COLUMN IF NOT EXISTS "FileContent" text;
ALTER TABLE "BillingHistoryFiles" ADD COLUMN IF NOT EXISTS "FileDataSerialized" text;
ALTER TABLE "BillingHistoryFiles" ADD COLUMN IF NOT EXISTS "InvoiceNumber" integer;
ALTER TABLE "BillingHistoryFiles" ADD COLUMN IF NOT EXISTS "SettlementDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "BillingHistoryFiles" ADD COLUMN IF NOT EXISTS "SettlementTypeId" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "BulkActions" (
    "Id" bigserial PRIMARY KEY,
    "BulkTerminalMasterId" bigint NOT NULL DEFAULT 0,
    "CreationDate" timestamp NOT NULL DEFAULT now(),
    "OnSpot" boolean NOT NULL DEFAULT false,
    "StatusId" integer NOT NULL DEFAULT 0,
    "UpdatedDate" timestamp
);
ALTER TABLE "BulkActions" ADD COLUMN IF NOT EXISTS "BulkTerminalMasterId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BulkActions" ADD COLUMN IF NOT EXISTS "CreationDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "BulkActions" ADD COLUMN IF NOT EXISTS "OnSpot" boolean NOT NULL DEFAULT false;
ALTER TABLE "BulkActions" ADD COLUMN IF NOT EXISTS "StatusId" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkActions" ADD COLUMN IF NOT EXISTS "UpdatedDate" timestamp;

CREATE TABLE IF NOT EXISTS "BulkApprovalDetails" (
    "Id" bigserial PRIMARY KEY,
    "BulkApprovalMasterId" bigint NOT NULL DEFAULT 0,
    "PipelineId" bigint NOT NULL DEFAULT 0,
    "ApprovalStatus" integer NOT NULL DEFAULT 0,
    "Status" integer NOT NULL DEFAULT 0,
    "Message" text,
    "CreateDate" timestamp NOT NULL DEFAULT now(),
    "UpdateDate" timestamp NOT NULL DEFAULT now()
);
ALTER TABLE "BulkApprovalDetails" ADD COLUMN IF NOT EXISTS "BulkApprovalMasterId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BulkApprovalDetails" ADD COLUMN IF NOT EXISTS "PipelineId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BulkApprovalDetails" ADD COLUMN IF NOT EXISTS "ApprovalStatus" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkApprovalDetails" ADD COLUMN IF NOT EXISTS "Status" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkApprovalDetails" ADD COLUMN IF NOT EXISTS "Message" text;
ALTER TABLE "BulkApprovalDetails" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "BulkApprovalDetails" ADD COLUMN IF NOT EXISTS "UpdateDate" timestamp NOT NULL DEFAULT now();

CREATE TABLE IF NOT EXISTS "BulkApprovalMaster" (
    "Id" bigserial PRIMARY KEY,
    "BankId" bigint NOT NULL DEFAULT 0,
    "UserId" integer NOT NULL DEFAULT 0,
    "FileName" text,
    "FilePath" text,
    "RecordsCount" integer NOT NULL DEFAULT 0,
    "Status" integer NOT NULL DEFAULT 0,
    "CreateDate" timestamp NOT NULL DEFAULT now(),
    "UpdateDate" timestamp NOT NULL DEFAULT now()
);
ALTER TABLE "BulkApprovalMaster" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BulkApprovalMaster" ADD COLUMN IF NOT EXISTS "UserId" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkApprovalMaster" ADD COLUMN IF NOT EXISTS "FileName" text;
ALTER TABLE "BulkApprovalMaster" ADD COLUMN IF NOT EXISTS "FilePath" text;
ALTER TABLE "BulkApprovalMaster" ADD COLUMN IF NOT EXISTS "RecordsCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkApprovalMaster" ADD COLUMN IF NOT EXISTS "Status" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkApprovalMaster" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "BulkApprovalMaster" ADD COLUMN IF NOT EXISTS "UpdateDate" timestamp NOT NULL DEFAULT now();

CREATE TABLE IF NOT EXISTS "BulkDisputeDetails" (
    "Id" bigserial PRIMARY KEY,
    "Amount" text,
    "ApprovalId" bigint NOT NULL DEFAULT 0,
    "BulkDisputeMasterId" bigint NOT NULL DEFAULT 0,
    "CreateDate" timestamp NOT NULL DEFAULT now(),
    "InsertionMessage" text,
    "IsCredit" boolean NOT NULL DEFAULT false,
    "LastUpdateDate" timestamp NOT NULL DEFAULT now(),
    "MerchantId" text,
    "MerchantRefId" integer NOT NULL DEFAULT 0,
    "Reason" text,
    "RowNum" integer NOT NULL DEFAULT 0,
    "Status" integer NOT NULL DEFAULT 0,
    "Type" text,
    "ValidationMessage" text
);
ALTER TABLE "BulkDisputeDetails" ADD COLUMN IF NOT EXISTS "Amount" text;
ALTER TABLE "BulkDisputeDetails" ADD COLUMN IF NOT EXISTS "ApprovalId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BulkDisputeDetails" ADD COLUMN IF NOT EXISTS "BulkDisputeMasterId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BulkDisputeDetails" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "BulkDisputeDetails" ADD COLUMN IF NOT EXISTS "InsertionMessage" text;
ALTER TABLE "BulkDisputeDetails" ADD COLUMN IF NOT EXISTS "IsCredit" boolean NOT NULL DEFAULT false;
ALTER TABLE "BulkDisputeDetails" ADD COLUMN IF NOT EXISTS "LastUpdateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "BulkDisputeDetails" ADD COLUMN IF NOT EXISTS "MerchantId" text;
ALTER TABLE "BulkDisputeDetails" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkDisputeDetails" ADD COLUMN IF NOT EXISTS "Reason" text;
ALTER TABLE "BulkDisputeDetails" ADD COLUMN IF NOT EXISTS "RowNum" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkDisputeDetails" ADD COLUMN IF NOT EXISTS "Status" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkDisputeDetails" ADD COLUMN IF NOT EXISTS "Type" text;
ALTER TABLE "BulkDisputeDetails" ADD COLUMN IF NOT EXISTS "ValidationMessage" text;

CREATE TABLE IF NOT EXISTS "BulkDisputeMaster" (
    "BankId" bigint NOT NULL DEFAULT 0,
    "CreateDate" timestamp NOT NULL DEFAULT now(),
    "FileName" text,
    "FilePath" text,
    "Id" bigserial PRIMARY KEY,
    "LastUpdateDate" timestamp NOT NULL DEFAULT now(),
    "RecordsCount" integer NOT NULL DEFAULT 0,
    "Status" integer NOT NULL DEFAULT 0,
    "UserId" integer NOT NULL DEFAULT 0
);
ALTER TABLE "BulkDisputeMaster" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BulkDisputeMaster" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "BulkDisputeMaster" ADD COLUMN IF NOT EXISTS "FileName" text;
ALTER TABLE "BulkDisputeMaster" ADD COLUMN IF NOT EXISTS "FilePath" text;
ALTER TABLE "BulkDisputeMaster" ADD COLUMN IF NOT EXISTS "LastUpdateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "BulkDisputeMaster" ADD COLUMN IF NOT EXISTS "RecordsCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkDisputeMaster" ADD COLUMN IF NOT EXISTS "Status" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkDisputeMaster" ADD COLUMN IF NOT EXISTS "UserId" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "BulkMerchantDetails" (
    "Id" bigserial PRIMARY KEY,
    "AcquirerId" text,
    "Address" text,
    "AggMerchantId" text,
    "ApprovalId" bigint NOT NULL DEFAULT 0,
    "BankAccNumber" text,
    "BulkMerchantMasterId" bigint NOT NULL DEFAULT 0,
    "CityId" text,
    "CloudNotification" text,
    "ContactPersonMobile" text,
    "CountryId" text,
    "CreateDate" timestamp NOT NULL DEFAULT now(),
    "DailyLimitAmnt" text,
    "DailyMaxTxnCount" text,
    "DigitalQRMVisaMDRFlat" text,
    "DigitalQRMVisaMDRMAX" text,
    "DigitalQRMVisaMDRMIN" text,
    "DigitalQRMVisaMDRValue" text,
    "DigitalQRWalletTahweelMDRFlat" text,
    "DigitalQRWalletTahweelMDRMAX" text,
    "DigitalQRWalletTahweelMDRMIN" text,
    "DigitalQRWalletTahweelMDRValue" text,
    "EnableTermsAndConditions" text,
    "FullName" text,
    "InsertionMessage" text,
    "IsAggregator" text,
    "IsBulkR2P" text,
    "IsEnforce3DS" text,
    "IsInvoiceCloud" text,
    "IsMDR" text,
    "IsMeeza" text,
    "IsMeezaSingleMessage" text,
    "IsMiGS" text,
    "IsMPGS" text,
    "IsmVisa" text,
    "IsmVisaSuspend" text,
    "IsNPG" text,
    "IsPaylink" text,
    "IsPreAuthMeeza" text,
    "IsSetmVisaBin" text,
    "IsSettledByAggregator" text,
    "IsTahweel" text,
    "IsTahweelSuspend" text,
    "IsVpos" text,
    "MaxTxnAmnt" text,
    "MCC" text,
    "MDRExceptionTemplateId" text,
    "MerchantAppEnabled" text,
    "MerchantName" text,
    "MerchantStatus" text,
    "MiGSAccessCode" text,
    "MiGSIsAuthCapture" text,
    "MiGSMerchantId" text,
    "MiGSPassword" text,
    "MiGSSecretHashKey" text,
    "MiGSUser" text,
    "MiniPosDomesticCardMDRFlat" text,
    "MiniPosDomesticCardMDRMAX" text,
    "MiniPosDomesticCardMDRMIN" text,
    "MiniPosDomesticCardMDRValue" text,
    "MiniPosVisaMasterCardMDRFlat" text,
    "MiniPosVisaMasterCardMDRMAX" text,
    "MiniPosVisaMasterCardMDRMIN" text,
    "MiniPosVisaMasterCardMDRValue" text,
    "MinTxnAmnt" text,
    "MonthlyLimitAmnt" text,
    "MPGSIsAuthCapture" text,
    "MPGSIsAuthCaptureSingleMessage" text,
    "MPGSMerchantName" text,
    "MPGSPassword" text,
    "MPGSURL" text,
    "MPGSUsername" text,
    "NotificationMethod" text,
    "NotificationURL" text,
    "ParentMerchantId" text,
    "PortalLoginUsername" text,
    "PosDomesticCardMDRFlat" text,
    "PosDomesticCardMDRMAX" text,
    "PosDomesticCardMDRMIN" text,
    "PosDomesticCardMDRValue" text,
    "PosVisaMasterCardMDRFlat" text,
    "PosVisaMasterCardMDRMAX" text,
    "PosVisaMasterCardMDRMIN" text,
    "PosVisaMasterCardMDRValue" text,
    "RecordStatus" integer NOT NULL DEFAULT 0,
    "RowNum" integer NOT NULL DEFAULT 0,
    "SDKEnabled" text,
    "SettCurrency" text,
    "SettDuration" text,
    "SettlementAccType" text,
    "SVAMaxBalanceLimit" text,
    "TahweelIdentNumber" text,
    "TahweelIdentType" text,
    "TahweelIssuancePlaceOfficeId" text,
    "TahweelMobile" text,
    "TahweelNationalId" text,
    "TahweelRegisteration" text,
    "UpdateDate" timestamp NOT NULL DEFAULT now(),
    "UserCanRefund" text,
    "UserEmail" text,
    "ValidationMessage" text,
    "VposAcquirerId" text,
    "WebAcquirerId" text,
    "WebTerminalDomesticCardMDRFlat" text,
    "WebTerminalDomesticCardMDRMAX" text,
    "WebTerminalDomesticCardMDRMIN" text,
    "WebTerminalDomesticCardMDRValue" text,
    "WebTerminalVisaMasterCardMDRFlat" text,
    "WebTerminalVisaMasterCardMDRMAX" text,
    "WebTerminalVisaMasterCardMDRMIN" text,
    "WebTerminalVisaMasterCardMDRValue" text,
    "TotalCount" integer NOT NULL DEFAULT 0
);
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "AcquirerId" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "Address" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "AggMerchantId" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "ApprovalId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "BankAccNumber" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "BulkMerchantMasterId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "CityId" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "CloudNotification" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "ContactPersonMobile" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "CountryId" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "DailyLimitAmnt" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "DailyMaxTxnCount" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "DigitalQRMVisaMDRFlat" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "DigitalQRMVisaMDRMAX" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "DigitalQRMVisaMDRMIN" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "DigitalQRMVisaMDRValue" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "DigitalQRWalletTahweelMDRFlat" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "DigitalQRWalletTahweelMDRMAX" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "DigitalQRWalletTahweelMDRMIN" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "DigitalQRWalletTahweelMDRValue" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "EnableTermsAndConditions" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "FullName" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "InsertionMessage" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "IsAggregator" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "IsBulkR2P" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "IsEnforce3DS" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "IsInvoiceCloud" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "IsMDR" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "IsMeeza" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "IsMeezaSingleMessage" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "IsMiGS" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "IsMPGS" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "IsmVisa" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "IsmVisaSuspend" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "IsNPG" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "IsPaylink" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "IsPreAuthMeeza" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "IsSetmVisaBin" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "IsSettledByAggregator" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "IsTahweel" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "IsTahweelSuspend" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "IsVpos" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MaxTxnAmnt" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MCC" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MDRExceptionTemplateId" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MerchantAppEnabled" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MerchantName" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MerchantStatus" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MiGSAccessCode" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MiGSIsAuthCapture" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MiGSMerchantId" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MiGSPassword" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MiGSSecretHashKey" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MiGSUser" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MiniPosDomesticCardMDRFlat" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MiniPosDomesticCardMDRMAX" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MiniPosDomesticCardMDRMIN" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MiniPosDomesticCardMDRValue" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MiniPosVisaMasterCardMDRFlat" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MiniPosVisaMasterCardMDRMAX" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MiniPosVisaMasterCardMDRMIN" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MiniPosVisaMasterCardMDRValue" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MinTxnAmnt" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MonthlyLimitAmnt" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MPGSIsAuthCapture" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MPGSIsAuthCaptureSingleMessage" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MPGSMerchantName" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MPGSPassword" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MPGSURL" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "MPGSUsername" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "NotificationMethod" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "NotificationURL" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "ParentMerchantId" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "PortalLoginUsername" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "PosDomesticCardMDRFlat" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "PosDomesticCardMDRMAX" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "PosDomesticCardMDRMIN" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "PosDomesticCardMDRValue" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "PosVisaMasterCardMDRFlat" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "PosVisaMasterCardMDRMAX" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "PosVisaMasterCardMDRMIN" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "PosVisaMasterCardMDRValue" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "RecordStatus" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "RowNum" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "SDKEnabled" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "SettCurrency" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "SettDuration" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "SettlementAccType" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "SVAMaxBalanceLimit" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "TahweelIdentNumber" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "TahweelIdentType" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "TahweelIssuancePlaceOfficeId" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "TahweelMobile" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "TahweelNationalId" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "TahweelRegisteration" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "UpdateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "UserCanRefund" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "UserEmail" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "ValidationMessage" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "VposAcquirerId" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "WebAcquirerId" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "WebTerminalDomesticCardMDRFlat" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "WebTerminalDomesticCardMDRMAX" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "WebTerminalDomesticCardMDRMIN" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "WebTerminalDomesticCardMDRValue" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "WebTerminalVisaMasterCardMDRFlat" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "WebTerminalVisaMasterCardMDRMAX" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "WebTerminalVisaMasterCardMDRMIN" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "WebTerminalVisaMasterCardMDRValue" text;
ALTER TABLE "BulkMerchantDetails" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "BulkMerchantMaster" (
    "BankId" bigint NOT NULL DEFAULT 0,
    "CreateDate" timestamp NOT NULL DEFAULT now(),
    "FileName" text,
    "FilePath" text,
    "Id" bigserial PRIMARY KEY,
    "MerchantCount" integer NOT NULL DEFAULT 0,
    "Status" integer,
    "UpdateDate" timestamp NOT NULL DEFAULT now(),
    "UserId" integer NOT NULL DEFAULT 0,
    "TotalCount" integer NOT NULL DEFAULT 0
);
ALTER TABLE "BulkMerchantMaster" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BulkMerchantMaster" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "BulkMerchantMaster" ADD COLUMN IF NOT EXISTS "FileName" text;
ALTER TABLE "BulkMerchantMaster" ADD COLUMN IF NOT EXISTS "FilePath" text;
ALTER TABLE "BulkMerchantMaster" ADD COLUMN IF NOT EXISTS "MerchantCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkMerchantMaster" ADD COLUMN IF NOT EXISTS "Status" integer;
ALTER TABLE "BulkMerchantMaster" ADD COLUMN IF NOT EXISTS "UpdateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "BulkMerchantMaster" ADD COLUMN IF NOT EXISTS "UserId" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkMerchantMaster" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "BulkOrderFile" (
    "TotalCount" integer NOT NULL DEFAULT 0,
    "CreateionTime" timestamp NOT NULL DEFAULT now(),
    "ErrorFilePath" text,
    "FaildOrderCount" integer NOT NULL DEFAULT 0,
    "FileDescription" text,
    "FileName" text,
    "FilePath" text,
    "Id" bigserial PRIMARY KEY,
    "MerchantRefID" integer NOT NULL DEFAULT 0,
    "Status" text,
    "SuccessOrderCount" integer NOT NULL DEFAULT 0,
    "TotalNumberOfOrders" integer NOT NULL DEFAULT 0
);
ALTER TABLE "BulkOrderFile" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkOrderFile" ADD COLUMN IF NOT EXISTS "CreateionTime" timestamp NOT NULL DEFAULT now();
ALTER TABLE "BulkOrderFile" ADD COLUMN IF NOT EXISTS "ErrorFilePath" text;
ALTER TABLE "BulkOrderFile" ADD COLUMN IF NOT EXISTS "FaildOrderCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkOrderFile" ADD COLUMN IF NOT EXISTS "FileDescription" text;
ALTER TABLE "BulkOrderFile" ADD COLUMN IF NOT EXISTS "FileName" text;
ALTER TABLE "BulkOrderFile" ADD COLUMN IF NOT EXISTS "FilePath" text;
ALTER TABLE "BulkOrderFile" ADD COLUMN IF NOT EXISTS "MerchantRefID" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkOrderFile" ADD COLUMN IF NOT EXISTS "Status" text;
ALTER TABLE "BulkOrderFile" ADD COLUMN IF NOT EXISTS "SuccessOrderCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkOrderFile" ADD COLUMN IF NOT EXISTS "TotalNumberOfOrders" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "BulkR2PDetails" (
    "TotalCount" integer NOT NULL DEFAULT 0,
    "Id" bigserial PRIMARY KEY,
    "BillNumber" text,
    "BulkR2PMasterId" bigint NOT NULL DEFAULT 0,
    "CreateDate" timestamp NOT NULL DEFAULT now(),
    "CustomerLabel" text,
    "FixedConvenienceFees" text,
    "LoyaltyNumber" text,
    "MerchantRefId" integer NOT NULL DEFAULT 0,
    "MobileNumber" text,
    "PercentageConvenienceFees" text,
    "PurposeOfTransaction" text,
    "ReceiverId" text,
    "RecordStatus" integer NOT NULL DEFAULT 0,
    "RowNum" integer NOT NULL DEFAULT 0,
    "TerminalLabel" text,
    "TipsEnabled" text,
    "TransactionAmount" text,
    "TransactionReference" text,
    "ValidationMessage" text,
    "InsertionMessage" text,
    "QROrderId" bigint,
    "UpdateDate" timestamp NOT NULL DEFAULT now()
);
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "BillNumber" text;
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "BulkR2PMasterId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "CustomerLabel" text;
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "FixedConvenienceFees" text;
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "LoyaltyNumber" text;
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "MobileNumber" text;
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "PercentageConvenienceFees" text;
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "PurposeOfTransaction" text;
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "ReceiverId" text;
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "RecordStatus" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "RowNum" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "TerminalLabel" text;
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "TipsEnabled" text;
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "TransactionAmount" text;
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "TransactionReference" text;
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "ValidationMessage" text;
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "InsertionMessage" text;
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "QROrderId" bigint;
ALTER TABLE "BulkR2PDetails" ADD COLUMN IF NOT EXISTS "UpdateDate" timestamp NOT NULL DEFAULT now();

CREATE TABLE IF NOT EXISTS "BulkR2PMaster" (
    "CreateDate" timestamp NOT NULL DEFAULT now(),
    "FileName" text,
    "FilePath" text,
    "Id" bigserial PRIMARY KEY,
    "MerchantRefId" integer NOT NULL DEFAULT 0,
    "R2PCount" integer NOT NULL DEFAULT 0,
    "Status" integer,
    "UpdateDate" timestamp NOT NULL DEFAULT now(),
    "UserId" integer NOT NULL DEFAULT 0,
    "TotalCount" integer NOT NULL DEFAULT 0
);
ALTER TABLE "BulkR2PMaster" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "BulkR2PMaster" ADD COLUMN IF NOT EXISTS "FileName" text;
ALTER TABLE "BulkR2PMaster" ADD COLUMN IF NOT EXISTS "FilePath" text;
ALTER TABLE "BulkR2PMaster" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkR2PMaster" ADD COLUMN IF NOT EXISTS "R2PCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkR2PMaster" ADD COLUMN IF NOT EXISTS "Status" integer;
ALTER TABLE "BulkR2PMaster" ADD COLUMN IF NOT EXISTS "UpdateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "BulkR2PMaster" ADD COLUMN IF NOT EXISTS "UserId" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkR2PMaster" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "BulkRefundDetails" (
    "Id" bigserial PRIMARY KEY,
    "BulkRefundMasterId" bigint NOT NULL DEFAULT 0,
    "CreateDate" timestamp NOT NULL DEFAULT now(),
    "Message" text,
    "RefundReason" text,
    "RowNum" integer NOT NULL DEFAULT 0,
    "Status" integer NOT NULL DEFAULT 0,
    "SystemReference" text,
    "TransactionAmount" text,
    "TotalCount" double precision NOT NULL DEFAULT 0,
    "ExternalTxnId" text,
    "UpdateDate" timestamp NOT NULL DEFAULT now()
);
ALTER TABLE "BulkRefundDetails" ADD COLUMN IF NOT EXISTS "BulkRefundMasterId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BulkRefundDetails" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "BulkRefundDetails" ADD COLUMN IF NOT EXISTS "Message" text;
ALTER TABLE "BulkRefundDetails" ADD COLUMN IF NOT EXISTS "RefundReason" text;
ALTER TABLE "BulkRefundDetails" ADD COLUMN IF NOT EXISTS "RowNum" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkRefundDetails" ADD COLUMN IF NOT EXISTS "Status" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkRefundDetails" ADD COLUMN IF NOT EXISTS "SystemReference" text;
ALTER TABLE "BulkRefundDetails" ADD COLUMN IF NOT EXISTS "TransactionAmount" text;
ALTER TABLE "BulkRefundDetails" ADD COLUMN IF NOT EXISTS "TotalCount" double precision NOT NULL DEFAULT 0;
ALTER TABLE "BulkRefundDetails" ADD COLUMN IF NOT EXISTS "ExternalTxnId" text;
ALTER TABLE "BulkRefundDetails" ADD COLUMN IF NOT EXISTS "UpdateDate" timestamp NOT NULL DEFAULT now();

CREATE TABLE IF NOT EXISTS "BulkRefundMaster" (
    "BankId" bigint NOT NULL DEFAULT 0,
    "Count" integer NOT NULL DEFAULT 0,
    "CreateDate" timestamp NOT NULL DEFAULT now(),
    "FileName" text,
    "FilePath" text,
    "Id" bigserial PRIMARY KEY,
    "Status" integer,
    "UpdateDate" timestamp NOT NULL DEFAULT now(),
    "UserId" integer NOT NULL DEFAULT 0,
    "TotalCount" integer NOT NULL DEFAULT 0
);
ALTER TABLE "BulkRefundMaster" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BulkRefundMaster" ADD COLUMN IF NOT EXISTS "Count" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkRefundMaster" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "BulkRefundMaster" ADD COLUMN IF NOT EXISTS "FileName" text;
ALTER TABLE "BulkRefundMaster" ADD COLUMN IF NOT EXISTS "FilePath" text;
ALTER TABLE "BulkRefundMaster" ADD COLUMN IF NOT EXISTS "Status" integer;
ALTER TABLE "BulkRefundMaster" ADD COLUMN IF NOT EXISTS "UpdateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "BulkRefundMaster" ADD COLUMN IF NOT EXISTS "UserId" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkRefundMaster" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "BulkTerminalDetails" (
    "Id" bigserial PRIMARY KEY,
    "BulkTerminalMasterId" bigint NOT NULL DEFAULT 0,
    "CreateDate" timestamp,
    "InsertionMessage" text,
    "RecordStatus" integer NOT NULL DEFAULT 0,
    "RowNum" integer NOT NULL DEFAULT 0,
    "TerminalID" numeric,
    "TerminalObj" text,
    "UpdateDate" timestamp,
    "ValidationMessage" text,
    "TotalCount" integer NOT NULL DEFAULT 0
);
ALTER TABLE "BulkTerminalDetails" ADD COLUMN IF NOT EXISTS "BulkTerminalMasterId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BulkTerminalDetails" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp;
ALTER TABLE "BulkTerminalDetails" ADD COLUMN IF NOT EXISTS "InsertionMessage" text;
ALTER TABLE "BulkTerminalDetails" ADD COLUMN IF NOT EXISTS "RecordStatus" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkTerminalDetails" ADD COLUMN IF NOT EXISTS "RowNum" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkTerminalDetails" ADD COLUMN IF NOT EXISTS "TerminalID" numeric;
ALTER TABLE "BulkTerminalDetails" ADD COLUMN IF NOT EXISTS "TerminalObj" text;
ALTER TABLE "BulkTerminalDetails" ADD COLUMN IF NOT EXISTS "UpdateDate" timestamp;
ALTER TABLE "BulkTerminalDetails" ADD COLUMN IF NOT EXISTS "ValidationMessage" text;
ALTER TABLE "BulkTerminalDetails" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "BulkTerminalMaster" (
    "TotalCount" integer NOT NULL DEFAULT 0,
    "BankId" bigint NOT NULL DEFAULT 0,
    "CreateDate" timestamp,
    "FileName" text,
    "FilePath" text,
    "Id" bigserial PRIMARY KEY,
    "Status" integer,
    "TerminalCount" integer NOT NULL DEFAULT 0,
    "UpdateDate" timestamp,
    "UserId" integer
);
ALTER TABLE "BulkTerminalMaster" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkTerminalMaster" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "BulkTerminalMaster" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp;
ALTER TABLE "BulkTerminalMaster" ADD COLUMN IF NOT EXISTS "FileName" text;
ALTER TABLE "BulkTerminalMaster" ADD COLUMN IF NOT EXISTS "FilePath" text;
ALTER TABLE "BulkTerminalMaster" ADD COLUMN IF NOT EXISTS "Status" integer;
ALTER TABLE "BulkTerminalMaster" ADD COLUMN IF NOT EXISTS "TerminalCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "BulkTerminalMaster" ADD COLUMN IF NOT EXISTS "UpdateDate" timestamp;
ALTER TABLE "BulkTerminalMaster" ADD COLUMN IF NOT EXISTS "UserId" integer;

CREATE TABLE IF NOT EXISTS "Channel" (
    "SecretKey" text,
    "Id" bigserial PRIMARY KEY
);
ALTER TABLE "Channel" ADD COLUMN IF NOT EXISTS "SecretKey" text;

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
ALTER TABLE "CommunicationLog" ADD COLUMN IF NOT EXISTS "InternalRequest" text;
ALTER TABLE "CommunicationLog" ADD COLUMN IF NOT EXISTS "InternalResponse" text;
ALTER TABLE "CommunicationLog" ADD COLUMN IF NOT EXISTS "ExternalRequest" text;
ALTER TABLE "CommunicationLog" ADD COLUMN IF NOT EXISTS "ExternalResponse" text;
ALTER TABLE "CommunicationLog" ADD COLUMN IF NOT EXISTS "TransactionLogId" bigint;
ALTER TABLE "CommunicationLog" ADD COLUMN IF NOT EXISTS "TerminalNodeId" bigint;
ALTER TABLE "CommunicationLog" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer;
ALTER TABLE "CommunicationLog" ADD COLUMN IF NOT EXISTS "MessageTypeId" integer;
ALTER TABLE "CommunicationLog" ADD COLUMN IF NOT EXISTS "MessageFormatId" integer;
ALTER TABLE "CommunicationLog" ADD COLUMN IF NOT EXISTS "MessageOriginId" integer;
ALTER TABLE "CommunicationLog" ADD COLUMN IF NOT EXISTS "BatchId" bigint;
ALTER TABLE "CommunicationLog" ADD COLUMN IF NOT EXISTS "HostId" bigint;
ALTER TABLE "CommunicationLog" ADD COLUMN IF NOT EXISTS "CommunicationDuration" bigint NOT NULL DEFAULT 0;
ALTER TABLE "CommunicationLog" ADD COLUMN IF NOT EXISTS "RequestDateTime" text;
ALTER TABLE "CommunicationLog" ADD COLUMN IF NOT EXISTS "ServiceName" text;
ALTER TABLE "CommunicationLog" ADD COLUMN IF NOT EXISTS "InternalRequestDateTime" text;
ALTER TABLE "CommunicationLog" ADD COLUMN IF NOT EXISTS "InternalResponseDateTime" text;
ALTER TABLE "CommunicationLog" ADD COLUMN IF NOT EXISTS "ExternalRequestDateTime" text;
ALTER TABLE "CommunicationLog" ADD COLUMN IF NOT EXISTS "ExternalResponseDateTime" text;
ALTER TABLE "CommunicationLog" ADD COLUMN IF NOT EXISTS "PWMSId" integer;
ALTER TABLE "CommunicationLog" ADD COLUMN IF NOT EXISTS "CreationDate" timestamp NOT NULL DEFAULT now();

CREATE TABLE IF NOT EXISTS "CommunicationMessageFormat" (
    "Id" serial PRIMARY KEY,
    "Name" text,
    "MessageTypeId" integer NOT NULL DEFAULT 0
);
ALTER TABLE "CommunicationMessageFormat" ADD COLUMN IF NOT EXISTS "Name" text;
ALTER TABLE "CommunicationMessageFormat" ADD COLUMN IF NOT EXISTS "MessageTypeId" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "ConfParameter" (
    "BankId" bigint,
    "ParamName" text,
    "Id" serial PRIMARY KEY,
    "ParamValue" text
);
ALTER TABLE "ConfParameter" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "ConfParameter" ADD COLUMN IF NOT EXISTS "ParamName" text;
ALTER TABLE "ConfParameter" ADD COLUMN IF NOT EXISTS "ParamValue" text;

CREATE TABLE IF NOT EXISTS "ConfigurationProfile" (
    "CompressedVersionMd5" text,
    "ConfigurationVersion" text,
    "LastModifiedDate" timestamp,
    "VersionMd5" text,
    "Id" serial PRIMARY KEY
);
ALTER TABLE "ConfigurationProfile" ADD COLUMN IF NOT EXISTS "CompressedVersionMd5" text;
ALTER TABLE "ConfigurationProfile" ADD COLUMN IF NOT EXISTS "ConfigurationVersion" text;
ALTER TABLE "ConfigurationProfile" ADD COLUMN IF NOT EXISTS "LastModifiedDate" timestamp;
ALTER TABLE "ConfigurationProfile" ADD COLUMN IF NOT EXISTS "VersionMd5" text;

CREATE TABLE IF NOT EXISTS "ConfigurationProfileParamter" (
    "ColoumnId" integer,
    "ConfigurationProfileId" integer NOT NULL DEFAULT 0,
    "ParameterId" integer NOT NULL DEFAULT 0,
    "ParamterValue" text,
    "RowId" integer,
    "Id" serial PRIMARY KEY
);
ALTER TABLE "ConfigurationProfileParamter" ADD COLUMN IF NOT EXISTS "ColoumnId" integer;
ALTER TABLE "ConfigurationProfileParamter" ADD COLUMN IF NOT EXISTS "ConfigurationProfileId" integer NOT NULL DEFAULT 0;
ALTER TABLE "ConfigurationProfileParamter" ADD COLUMN IF NOT EXISTS "ParameterId" integer NOT NULL DEFAULT 0;
ALTER TABLE "ConfigurationProfileParamter" ADD COLUMN IF NOT EXISTS "ParamterValue" text;
ALTER TABLE "ConfigurationProfileParamter" ADD COLUMN IF NOT EXISTS "RowId" integer;

CREATE TABLE IF NOT EXISTS "Country" (
    "Name" text,
    "Id" bigserial PRIMARY KEY,
    "PhoneCode" text,
    "Iso" text
);
ALTER TABLE "Country" ADD COLUMN IF NOT EXISTS "Name" text;
ALTER TABLE "Country" ADD COLUMN IF NOT EXISTS "PhoneCode" text;
ALTER TABLE "Country" ADD COLUMN IF NOT EXISTS "Iso" text;

CREATE TABLE IF NOT EXISTS "Currency" (
    "Describtion" text,
    "Id" bigserial PRIMARY KEY,
    "Name" text,
    "DecimalPlace" integer NOT NULL DEFAULT 0,
    "DescriptionAr" text
);
ALTER TABLE "Currency" ADD COLUMN IF NOT EXISTS "Describtion" text;
ALTER TABLE "Currency" ADD COLUMN IF NOT EXISTS "Name" text;
ALTER TABLE "Currency" ADD COLUMN IF NOT EXISTS "DecimalPlace" integer NOT NULL DEFAULT 0;
ALTER TABLE "Currency" ADD COLUMN IF NOT EXISTS "DescriptionAr" text;

CREATE TABLE IF NOT EXISTS "CyberSourceAccount" (
    "Id" serial PRIMARY KEY,
    "MerchantRefId" integer NOT NULL DEFAULT 0,
    "BankId" bigint NOT NULL DEFAULT 0,
    "BankHostId" integer,
    "MerchantId" text,
    "KeyId" text,
    "SecretKey" text,
    "APIKey" text,
    "APIKeyIdentifier" text,
    "ThirdPartyCertificationNumber" text,
    "IsDeleted" boolean NOT NULL DEFAULT false
);
ALTER TABLE "CyberSourceAccount" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "CyberSourceAccount" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "CyberSourceAccount" ADD COLUMN IF NOT EXISTS "BankHostId" integer;
ALTER TABLE "CyberSourceAccount" ADD COLUMN IF NOT EXISTS "MerchantId" text;
ALTER TABLE "CyberSourceAccount" ADD COLUMN IF NOT EXISTS "KeyId" text;
ALTER TABLE "CyberSourceAccount" ADD COLUMN IF NOT EXISTS "SecretKey" text;
ALTER TABLE "CyberSourceAccount" ADD COLUMN IF NOT EXISTS "APIKey" text;
ALTER TABLE "CyberSourceAccount" ADD COLUMN IF NOT EXISTS "APIKeyIdentifier" text;
ALTER TABLE "CyberSourceAccount" ADD COLUMN IF NOT EXISTS "ThirdPartyCertificationNumber" text;
ALTER TABLE "CyberSourceAccount" ADD COLUMN IF NOT EXISTS "IsDeleted" boolean NOT NULL DEFAULT false;

CREATE TABLE IF NOT EXISTS "DCCTransaction" (
    "Id" bigserial PRIMARY KEY,
    "ExchangeRate" text,
    "ForeignAmount" text,
    "ForeignCurrency" text
);
ALTER TABLE "DCCTransaction" ADD COLUMN IF NOT EXISTS "ExchangeRate" text;
ALTER TABLE "DCCTransaction" ADD COLUMN IF NOT EXISTS "ForeignAmount" text;
ALTER TABLE "DCCTransaction" ADD COLUMN IF NOT EXISTS "ForeignCurrency" text;

CREATE TABLE IF NOT EXISTS "DataTransferFile" (
    "Id" bigserial PRIMARY KEY,
    "BankId" bigint NOT NULL DEFAULT 0,
    "SftpHost" text,
    "SftpPort" integer NOT NULL DEFAULT 0,
    "SftpUserName" text,
    "SftpPassword" text,
    "SftpPath" text
);
ALTER TABLE "DataTransferFile" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "DataTransferFile" ADD COLUMN IF NOT EXISTS "SftpHost" text;
ALTER TABLE "DataTransferFile" ADD COLUMN IF NOT EXISTS "SftpPort" integer NOT NULL DEFAULT 0;
ALTER TABLE "DataTransferFile" ADD COLUMN IF NOT EXISTS "SftpUserName" text;
ALTER TABLE "DataTransferFile" ADD COLUMN IF NOT EXISTS "SftpPassword" text;
ALTER TABLE "DataTransferFile" ADD COLUMN IF NOT EXISTS "SftpPath" text;

CREATE TABLE IF NOT EXISTS "DefinedTable" (
    "Id" serial PRIMARY KEY,
    "ParameterId" integer NOT NULL DEFAULT 0,
    "Label" text,
    "Name" text,
    "ColId" integer
);
ALTER TABLE "DefinedTable" ADD COLUMN IF NOT EXISTS "ParameterId" integer NOT NULL DEFAULT 0;
ALTER TABLE "DefinedTable" ADD COLUMN IF NOT EXISTS "Label" text;
ALTER TABLE "DefinedTable" ADD COLUMN IF NOT EXISTS "Name" text;
ALTER TABLE "DefinedTable" ADD COLUMN IF NOT EXISTS "ColId" integer;

CREATE TABLE IF NOT EXISTS "EPGAccount" (
    "Id" serial PRIMARY KEY,
    "Customer" text,
    "Password" text,
    "SSLCertContent" text,
    "SSLCertPassword" text,
    "UserName" text
);
ALTER TABLE "EPGAccount" ADD COLUMN IF NOT EXISTS "Customer" text;
ALTER TABLE "EPGAccount" ADD COLUMN IF NOT EXISTS "Password" text;
ALTER TABLE "EPGAccount" ADD COLUMN IF NOT EXISTS "SSLCertContent" text;
ALTER TABLE "EPGAccount" ADD COLUMN IF NOT EXISTS "SSLCertPassword" text;
ALTER TABLE "EPGAccount" ADD COLUMN IF NOT EXISTS "UserName" text;

CREATE TABLE IF NOT EXISTS "EntityCount" (
    "Count" integer NOT NULL DEFAULT 0
);
ALTER TABLE "EntityCount" ADD COLUMN IF NOT EXISTS "Count" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "ExceptionLog" (
    "Id" bigserial PRIMARY KEY,
    "Message" text,
    "ExceptionType" text,
    "StackTrace" text,
    "CommunicationLogId" bigint NOT NULL DEFAULT 0,
    "ClientIpAddress" text,
    "DateTime" timestamp NOT NULL DEFAULT now(),
    "FileIndex" integer,
    "InnerException" text,
    "Source" text,
    "TotalCount" integer NOT NULL DEFAULT 0
);
ALTER TABLE "ExceptionLog" ADD COLUMN IF NOT EXISTS "Message" text;
ALTER TABLE "ExceptionLog" ADD COLUMN IF NOT EXISTS "ExceptionType" text;
ALTER TABLE "ExceptionLog" ADD COLUMN IF NOT EXISTS "StackTrace" text;
ALTER TABLE "ExceptionLog" ADD COLUMN IF NOT EXISTS "CommunicationLogId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "ExceptionLog" ADD COLUMN IF NOT EXISTS "ClientIpAddress" text;
ALTER TABLE "ExceptionLog" ADD COLUMN IF NOT EXISTS "DateTime" timestamp NOT NULL DEFAULT now();
ALTER TABLE "ExceptionLog" ADD COLUMN IF NOT EXISTS "FileIndex" integer;
ALTER TABLE "ExceptionLog" ADD COLUMN IF NOT EXISTS "InnerException" text;
ALTER TABLE "ExceptionLog" ADD COLUMN IF NOT EXISTS "Source" text;
ALTER TABLE "ExceptionLog" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "ExchangeRate" (
    "Id" bigserial PRIMARY KEY,
    "FromCurrencyId" integer NOT NULL DEFAULT 0,
    "ToCurrencyId" integer NOT NULL DEFAULT 0,
    "Rate" numeric NOT NULL DEFAULT 0
);
ALTER TABLE "ExchangeRate" ADD COLUMN IF NOT EXISTS "FromCurrencyId" integer NOT NULL DEFAULT 0;
ALTER TABLE "ExchangeRate" ADD COLUMN IF NOT EXISTS "ToCurrencyId" integer NOT NULL DEFAULT 0;
ALTER TABLE "ExchangeRate" ADD COLUMN IF NOT EXISTS "Rate" numeric NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "ExportedFilesDownload" (
    "Id" bigserial PRIMARY KEY,
    "CreateDate" timestamp NOT NULL DEFAULT now(),
    "ExportFileFullPath" text,
    "ExportFileName" text,
    "Status" integer NOT NULL DEFAULT 0,
    "UpdateDate" timestamp NOT NULL DEFAULT now(),
    "UserId" integer NOT NULL DEFAULT 0,
    "TotalCount" integer NOT NULL DEFAULT 0
);
ALTER TABLE "ExportedFilesDownload" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "ExportedFilesDownload" ADD COLUMN IF NOT EXISTS "ExportFileFullPath" text;
ALTER TABLE "ExportedFilesDownload" ADD COLUMN IF NOT EXISTS "ExportFileName" text;
ALTER TABLE "ExportedFilesDownload" ADD COLUMN IF NOT EXISTS "Status" integer NOT NULL DEFAULT 0;
ALTER TABLE "ExportedFilesDownload" ADD COLUMN IF NOT EXISTS "UpdateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "ExportedFilesDownload" ADD COLUMN IF NOT EXISTS "UserId" integer NOT NULL DEFAULT 0;
ALTER TABLE "ExportedFilesDownload" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "Fees" (
    "Id" serial PRIMARY KEY,
    "BankId" bigint,
    "TypeId" integer,
    "TypeValue" integer NOT NULL DEFAULT 0,
    "IsSystem" boolean NOT NULL DEFAULT false,
    "Name" text,
    "FlatFee" numeric NOT NULL DEFAULT 0,
    "Percentage" numeric,
    "PercentMin" numeric,
    "PercentMax" numeric
);
ALTER TABLE "Fees" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "Fees" ADD COLUMN IF NOT EXISTS "TypeId" integer;
ALTER TABLE "Fees" ADD COLUMN IF NOT EXISTS "TypeValue" integer NOT NULL DEFAULT 0;
ALTER TABLE "Fees" ADD COLUMN IF NOT EXISTS "IsSystem" boolean NOT NULL DEFAULT false;
ALTER TABLE "Fees" ADD COLUMN IF NOT EXISTS "Name" text;
ALTER TABLE "Fees" ADD COLUMN IF NOT EXISTS "FlatFee" numeric NOT NULL DEFAULT 0;
ALTER TABLE "Fees" ADD COLUMN IF NOT EXISTS "Percentage" numeric;
ALTER TABLE "Fees" ADD COLUMN IF NOT EXISTS "PercentMin" numeric;
ALTER TABLE "Fees" ADD COLUMN IF NOT EXISTS "PercentMax" numeric;

CREATE TABLE IF NOT EXISTS "FileCategory" (
    "Name" text,
    "Id" serial PRIMARY KEY
);
ALTER TABLE "FileCategory" ADD COLUMN IF NOT EXISTS "Name" text;

CREATE TABLE IF NOT EXISTS "ForgetPasswordTrialsAccounts" (
    "Id" bigserial PRIMARY KEY,
    "DateTimeCreated" timestamp NOT NULL DEFAULT now(),
    "OtpCode" bigint NOT NULL DEFAULT 0,
    "UserMobileNumber" text,
    "UserName" text
);
ALTER TABLE "ForgetPasswordTrialsAccounts" ADD COLUMN IF NOT EXISTS "DateTimeCreated" timestamp NOT NULL DEFAULT now();
ALTER TABLE "ForgetPasswordTrialsAccounts" ADD COLUMN IF NOT EXISTS "OtpCode" bigint NOT NULL DEFAULT 0;
ALTER TABLE "ForgetPasswordTrialsAccounts" ADD COLUMN IF NOT EXISTS "UserMobileNumber" text;
ALTER TABLE "ForgetPasswordTrialsAccounts" ADD COLUMN IF NOT EXISTS "UserName" text;

CREATE TABLE IF NOT EXISTS "FraudReport" (
    "Id" serial PRIMARY KEY,
    "BankId" bigint NOT NULL DEFAULT 0,
    "InsertionDate" timestamp NOT NULL DEFAULT now(),
    "ReportDate" timestamp
);
ALTER TABLE "FraudReport" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "FraudReport" ADD COLUMN IF NOT EXISTS "InsertionDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "FraudReport" ADD COLUMN IF NOT EXISTS "ReportDate" timestamp;

CREATE TABLE IF NOT EXISTS "Governorate" (
    "Name" text,
    "Id" bigserial PRIMARY KEY
);
ALTER TABLE "Governorate" ADD COLUMN IF NOT EXISTS "Name" text;

CREATE TABLE IF NOT EXISTS "GroupAccount" (
    "Id" bigserial PRIMARY KEY,
    "GroupId" bigint NOT NULL DEFAULT 0,
    "AccountNumber" text
);
ALTER TABLE "GroupAccount" ADD COLUMN IF NOT EXISTS "GroupId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "GroupAccount" ADD COLUMN IF NOT EXISTS "AccountNumber" text;

CREATE TABLE IF NOT EXISTS "GroupCategoryCode" (
    "Id" bigserial PRIMARY KEY,
    "BankId" bigint NOT NULL DEFAULT 0,
    "CategoryCodeId" bigint NOT NULL DEFAULT 0,
    "AutoSettlementDays" integer NOT NULL DEFAULT 0
);
ALTER TABLE "GroupCategoryCode" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "GroupCategoryCode" ADD COLUMN IF NOT EXISTS "CategoryCodeId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "GroupCategoryCode" ADD COLUMN IF NOT EXISTS "AutoSettlementDays" integer NOT NULL DEFAULT 0;
ALTER TABLE "GroupCategoryCode" ADD COLUMN IF NOT EXISTS "GroupId" bigint NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "Host" (
    "HostRefId" serial PRIMARY KEY,
    "HostId" integer,
    "HostName" text,
    "BankId" bigint,
    "ServerIp1" text,
    "ServerPort1" integer NOT NULL DEFAULT 0,
    "ServerIp2" text,
    "ServerPort2" integer NOT NULL DEFAULT 0,
    "IsSslEnabled" boolean NOT NULL DEFAULT false,
    "IsGateway" boolean NOT NULL DEFAULT false,
    "CommunicationMessageFormatId" integer,
    "CommuncationMessageTypeId" integer,
    "ConnectionTimeout" integer NOT NULL DEFAULT 0,
    "ReadTimeout" integer NOT NULL DEFAULT 0,
    "WriteTimeout" integer NOT NULL DEFAULT 0,
    "TotalCount" integer NOT NULL DEFAULT 0,
    "CommunicationMessageFormatName" text
);
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "HostId" integer;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "HostName" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "ServerIp1" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "ServerPort1" integer NOT NULL DEFAULT 0;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "ServerIp2" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "ServerPort2" integer NOT NULL DEFAULT 0;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "IsSslEnabled" boolean NOT NULL DEFAULT false;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "IsGateway" boolean NOT NULL DEFAULT false;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "CommunicationMessageFormatId" integer;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "CommuncationMessageTypeId" integer;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "ConnectionTimeout" integer NOT NULL DEFAULT 0;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "ReadTimeout" integer NOT NULL DEFAULT 0;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "WriteTimeout" integer NOT NULL DEFAULT 0;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "CommunicationMessageFormatName" text;

CREATE TABLE IF NOT EXISTS "HostBINs" (
    "Id" serial PRIMARY KEY,
    "HostRefID" integer NOT NULL DEFAULT 0,
    "BIN" integer NOT NULL DEFAULT 0,
    "CreateDate" timestamp NOT NULL DEFAULT now()
);
ALTER TABLE "HostBINs" ADD COLUMN IF NOT EXISTS "HostRefID" integer NOT NULL DEFAULT 0;
ALTER TABLE "HostBINs" ADD COLUMN IF NOT EXISTS "BIN" integer NOT NULL DEFAULT 0;
ALTER TABLE "HostBINs" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp NOT NULL DEFAULT now();

CREATE TABLE IF NOT EXISTS "InstallmentBin" (
    "Id" bigserial PRIMARY KEY,
    "BankId" bigint NOT NULL DEFAULT 0,
    "Bin" text
);
ALTER TABLE "InstallmentBin" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "InstallmentBin" ADD COLUMN IF NOT EXISTS "Bin" text;

CREATE TABLE IF NOT EXISTS "InventoryItemsPaperRollHistory" (
    "TotalCount" integer NOT NULL DEFAULT 0,
    "UserName" text,
    "Id" serial PRIMARY KEY,
    "ActionDate" timestamp NOT NULL DEFAULT now(),
    "Inventory_PaperRoll_Id" integer NOT NULL DEFAULT 0,
    "Qty" integer NOT NULL DEFAULT 0,
    "Reason" text,
    "TrxType" text,
    "UserId" integer NOT NULL DEFAULT 0
);
ALTER TABLE "InventoryItemsPaperRollHistory" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "InventoryItemsPaperRollHistory" ADD COLUMN IF NOT EXISTS "UserName" text;
ALTER TABLE "InventoryItemsPaperRollHistory" ADD COLUMN IF NOT EXISTS "ActionDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "InventoryItemsPaperRollHistory" ADD COLUMN IF NOT EXISTS "Inventory_PaperRoll_Id" integer NOT NULL DEFAULT 0;
ALTER TABLE "InventoryItemsPaperRollHistory" ADD COLUMN IF NOT EXISTS "Qty" integer NOT NULL DEFAULT 0;
ALTER TABLE "InventoryItemsPaperRollHistory" ADD COLUMN IF NOT EXISTS "Reason" text;
ALTER TABLE "InventoryItemsPaperRollHistory" ADD COLUMN IF NOT EXISTS "TrxType" text;
ALTER TABLE "InventoryItemsPaperRollHistory" ADD COLUMN IF NOT EXISTS "UserId" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "InventoryPaperRoll" (
    "Id" serial PRIMARY KEY,
    "Location" text,
    "BankId" bigint,
    "Qty" integer NOT NULL DEFAULT 0,
    "IsDeleted" boolean NOT NULL DEFAULT false,
    "TotalCount" integer NOT NULL DEFAULT 0
);
ALTER TABLE "InventoryPaperRoll" ADD COLUMN IF NOT EXISTS "Location" text;
ALTER TABLE "InventoryPaperRoll" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "InventoryPaperRoll" ADD COLUMN IF NOT EXISTS "Qty" integer NOT NULL DEFAULT 0;
ALTER TABLE "InventoryPaperRoll" ADD COLUMN IF NOT EXISTS "IsDeleted" boolean NOT NULL DEFAULT false;
ALTER TABLE "InventoryPaperRoll" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "InventorySIMCard" (
    "Id" serial PRIMARY KEY,
    "SerialNumber" text,
    "Operator" text,
    "BankId" bigint,
    "StatusId" integer NOT NULL DEFAULT 0,
    "StatusName" text,
    "TerminalNodeId" bigint,
    "TerminalId" numeric,
    "PurchasedDate" timestamp,
    "DeployDate" timestamp,
    "IsDeleted" boolean NOT NULL DEFAULT false,
    "TotalCount" integer NOT NULL DEFAULT 0
);
ALTER TABLE "InventorySIMCard" ADD COLUMN IF NOT EXISTS "SerialNumber" text;
ALTER TABLE "InventorySIMCard" ADD COLUMN IF NOT EXISTS "Operator" text;
ALTER TABLE "InventorySIMCard" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "InventorySIMCard" ADD COLUMN IF NOT EXISTS "StatusId" integer NOT NULL DEFAULT 0;
ALTER TABLE "InventorySIMCard" ADD COLUMN IF NOT EXISTS "StatusName" text;
ALTER TABLE "InventorySIMCard" ADD COLUMN IF NOT EXISTS "TerminalNodeId" bigint;
ALTER TABLE "InventorySIMCard" ADD COLUMN IF NOT EXISTS "TerminalId" numeric;
ALTER TABLE "InventorySIMCard" ADD COLUMN IF NOT EXISTS "PurchasedDate" timestamp;
ALTER TABLE "InventorySIMCard" ADD COLUMN IF NOT EXISTS "DeployDate" timestamp;
ALTER TABLE "InventorySIMCard" ADD COLUMN IF NOT EXISTS "IsDeleted" boolean NOT NULL DEFAULT false;
ALTER TABLE "InventorySIMCard" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "InventoryTerminal" (
    "Id" serial PRIMARY KEY,
    "SerialNumber" text,
    "TerminalTypeId" integer NOT NULL DEFAULT 0,
    "TerminalModelId" integer,
    "BankId" bigint,
    "StatusId" integer NOT NULL DEFAULT 0,
    "TerminalNodeId" bigint,
    "PurchasedDate" timestamp,
    "DeployDate" timestamp,
    "IsDeleted" boolean NOT NULL DEFAULT false,
    "TotalCount" integer NOT NULL DEFAULT 0
);
ALTER TABLE "InventoryTerminal" ADD COLUMN IF NOT EXISTS "SerialNumber" text;
ALTER TABLE "InventoryTerminal" ADD COLUMN IF NOT EXISTS "TerminalTypeId" integer NOT NULL DEFAULT 0;
ALTER TABLE "InventoryTerminal" ADD COLUMN IF NOT EXISTS "TerminalModelId" integer;
ALTER TABLE "InventoryTerminal" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "InventoryTerminal" ADD COLUMN IF NOT EXISTS "StatusId" integer NOT NULL DEFAULT 0;
ALTER TABLE "InventoryTerminal" ADD COLUMN IF NOT EXISTS "TerminalNodeId" bigint;
ALTER TABLE "InventoryTerminal" ADD COLUMN IF NOT EXISTS "PurchasedDate" timestamp;
ALTER TABLE "InventoryTerminal" ADD COLUMN IF NOT EXISTS "DeployDate" timestamp;
ALTER TABLE "InventoryTerminal" ADD COLUMN IF NOT EXISTS "IsDeleted" boolean NOT NULL DEFAULT false;
ALTER TABLE "InventoryTerminal" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "InventoryTerminalHistory" (
    "Id" serial PRIMARY KEY,
    "InventoryId" integer NOT NULL DEFAULT 0,
    "Action" text,
    "Notes" text,
    "TerminalStatusId" integer NOT NULL DEFAULT 0,
    "UserId" integer,
    "ActionDate" timestamp NOT NULL DEFAULT now(),
    "TotalCount" integer NOT NULL DEFAULT 0,
    "UserName" text
);
ALTER TABLE "InventoryTerminalHistory" ADD COLUMN IF NOT EXISTS "InventoryId" integer NOT NULL DEFAULT 0;
ALTER TABLE "InventoryTerminalHistory" ADD COLUMN IF NOT EXISTS "Action" text;
ALTER TABLE "InventoryTerminalHistory" ADD COLUMN IF NOT EXISTS "Notes" text;
ALTER TABLE "InventoryTerminalHistory" ADD COLUMN IF NOT EXISTS "TerminalStatusId" integer NOT NULL DEFAULT 0;
ALTER TABLE "InventoryTerminalHistory" ADD COLUMN IF NOT EXISTS "UserId" integer;
ALTER TABLE "InventoryTerminalHistory" ADD COLUMN IF NOT EXISTS "ActionDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "InventoryTerminalHistory" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "InventoryTerminalHistory" ADD COLUMN IF NOT EXISTS "UserName" text;

CREATE TABLE IF NOT EXISTS "IssuancePlaceOffice" (
    "Name" text,
    "Id" bigserial PRIMARY KEY,
    "GovernorateId" integer
);
ALTER TABLE "IssuancePlaceOffice" ADD COLUMN IF NOT EXISTS "Name" text;
ALTER TABLE "IssuancePlaceOffice" ADD COLUMN IF NOT EXISTS "GovernorateId" integer;

CREATE TABLE IF NOT EXISTS "LoginTrial" (
    "LastLoginDate" timestamp NOT NULL DEFAULT now(),
    "TrialCount" integer NOT NULL DEFAULT 0,
    "UserId" integer NOT NULL DEFAULT 0
);
ALTER TABLE "LoginTrial" ADD COLUMN IF NOT EXISTS "LastLoginDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "LoginTrial" ADD COLUMN IF NOT EXISTS "TrialCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "LoginTrial" ADD COLUMN IF NOT EXISTS "UserId" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "LoginTrialsDetails" (
    "Id" bigserial PRIMARY KEY,
    "DateTime" timestamp NOT NULL DEFAULT now(),
    "IpAddress" text,
    "Notes" text,
    "UserId" integer NOT NULL DEFAULT 0
);
ALTER TABLE "LoginTrialsDetails" ADD COLUMN IF NOT EXISTS "DateTime" timestamp NOT NULL DEFAULT now();
ALTER TABLE "LoginTrialsDetails" ADD COLUMN IF NOT EXISTS "IpAddress" text;
ALTER TABLE "LoginTrialsDetails" ADD COLUMN IF NOT EXISTS "Notes" text;
ALTER TABLE "LoginTrialsDetails" ADD COLUMN IF NOT EXISTS "UserId" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "LoginVerification" (
    "Id" bigserial PRIMARY KEY,
    "Date" timestamp NOT NULL DEFAULT now(),
    "ExpiryTime" time NOT NULL DEFAULT '00:00',
    "Message" text,
    "Time" time NOT NULL DEFAULT '00:00',
    "UserId" integer NOT NULL DEFAULT 0,
    "VerifactionCode" text
);
ALTER TABLE "LoginVerification" ADD COLUMN IF NOT EXISTS "Date" timestamp NOT NULL DEFAULT now();
ALTER TABLE "LoginVerification" ADD COLUMN IF NOT EXISTS "ExpiryTime" time NOT NULL DEFAULT '00:00';
ALTER TABLE "LoginVerification" ADD COLUMN IF NOT EXISTS "Message" text;
ALTER TABLE "LoginVerification" ADD COLUMN IF NOT EXISTS "Time" time NOT NULL DEFAULT '00:00';
ALTER TABLE "LoginVerification" ADD COLUMN IF NOT EXISTS "UserId" integer NOT NULL DEFAULT 0;
ALTER TABLE "LoginVerification" ADD COLUMN IF NOT EXISTS "VerifactionCode" text;

CREATE TABLE IF NOT EXISTS "Lookup" (
    "Id" bigserial PRIMARY KEY,
    "Entity" text,
    "Value" text,
    "DisplayName" text,
    "DisplayNameAr" text,
    "BankId" bigint,
    "ParentId" bigint
);
ALTER TABLE "Lookup" ADD COLUMN IF NOT EXISTS "Entity" text;
ALTER TABLE "Lookup" ADD COLUMN IF NOT EXISTS "Value" text;
ALTER TABLE "Lookup" ADD COLUMN IF NOT EXISTS "DisplayName" text;
ALTER TABLE "Lookup" ADD COLUMN IF NOT EXISTS "DisplayNameAr" text;
ALTER TABLE "Lookup" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "Lookup" ADD COLUMN IF NOT EXISTS "ParentId" bigint;

CREATE TABLE IF NOT EXISTS "MDRTemplate" (
    "Id" bigserial PRIMARY KEY,
    "BankMDRTemplateId" bigint NOT NULL DEFAULT 0,
    "ChanelId" integer NOT NULL DEFAULT 0,
    "RuleOrder" text,
    "IsAmountRule" boolean NOT NULL DEFAULT false,
    "IsBinRule" boolean NOT NULL DEFAULT false,
    "IsInstallment" boolean NOT NULL DEFAULT false,
    "IsMCCRule" boolean NOT NULL DEFAULT false,
    "IsMIDRule" boolean NOT NULL DEFAULT false,
    "IsSeasonalRule" boolean NOT NULL DEFAULT false
);
ALTER TABLE "MDRTemplate" ADD COLUMN IF NOT EXISTS "BankMDRTemplateId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MDRTemplate" ADD COLUMN IF NOT EXISTS "ChanelId" integer NOT NULL DEFAULT 0;
ALTER TABLE "MDRTemplate" ADD COLUMN IF NOT EXISTS "RuleOrder" text;
ALTER TABLE "MDRTemplate" ADD COLUMN IF NOT EXISTS "IsAmountRule" boolean NOT NULL DEFAULT false;
ALTER TABLE "MDRTemplate" ADD COLUMN IF NOT EXISTS "IsBinRule" boolean NOT NULL DEFAULT false;
ALTER TABLE "MDRTemplate" ADD COLUMN IF NOT EXISTS "IsInstallment" boolean NOT NULL DEFAULT false;
ALTER TABLE "MDRTemplate" ADD COLUMN IF NOT EXISTS "IsMCCRule" boolean NOT NULL DEFAULT false;
ALTER TABLE "MDRTemplate" ADD COLUMN IF NOT EXISTS "IsMIDRule" boolean NOT NULL DEFAULT false;
ALTER TABLE "MDRTemplate" ADD COLUMN IF NOT EXISTS "IsSeasonalRule" boolean NOT NULL DEFAULT false;

CREATE TABLE IF NOT EXISTS "MPGSAccount" (
    "Id" serial PRIMARY KEY,
    "MerchantRefId" integer NOT NULL DEFAULT 0,
    "BankId" bigint NOT NULL DEFAULT 0,
    "BankHostId" integer,
    "MerchantName" text,
    "UserName" text,
    "Password" text,
    "URL" text,
    "IsDeleted" boolean NOT NULL DEFAULT false
);
ALTER TABLE "MPGSAccount" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "MPGSAccount" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MPGSAccount" ADD COLUMN IF NOT EXISTS "BankHostId" integer;
ALTER TABLE "MPGSAccount" ADD COLUMN IF NOT EXISTS "MerchantName" text;
ALTER TABLE "MPGSAccount" ADD COLUMN IF NOT EXISTS "UserName" text;
ALTER TABLE "MPGSAccount" ADD COLUMN IF NOT EXISTS "Password" text;
ALTER TABLE "MPGSAccount" ADD COLUMN IF NOT EXISTS "URL" text;
ALTER TABLE "MPGSAccount" ADD COLUMN IF NOT EXISTS "IsDeleted" boolean NOT NULL DEFAULT false;

CREATE TABLE IF NOT EXISTS "MPGSTransaction" (
    "Id" bigserial PRIMARY KEY,
    "AuthCode" text,
    "CubeOriginalTxnId" bigint NOT NULL DEFAULT 0,
    "MPGSTxnId" text,
    "OrderId" text,
    "TxnType" integer NOT NULL DEFAULT 0
);
ALTER TABLE "MPGSTransaction" ADD COLUMN IF NOT EXISTS "AuthCode" text;
ALTER TABLE "MPGSTransaction" ADD COLUMN IF NOT EXISTS "CubeOriginalTxnId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MPGSTransaction" ADD COLUMN IF NOT EXISTS "MPGSTxnId" text;
ALTER TABLE "MPGSTransaction" ADD COLUMN IF NOT EXISTS "OrderId" text;
ALTER TABLE "MPGSTransaction" ADD COLUMN IF NOT EXISTS "TxnType" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "MasterVisaAccount" (
    "Id" bigserial PRIMARY KEY,
    "AccountId" text,
    "MerchantAccountId" text
);
ALTER TABLE "MasterVisaAccount" ADD COLUMN IF NOT EXISTS "AccountId" text;
ALTER TABLE "MasterVisaAccount" ADD COLUMN IF NOT EXISTS "MerchantAccountId" text;

CREATE TABLE IF NOT EXISTS "Menu" (
    "Area" text,
    "Action" text,
    "Controller" text,
    "Title" text,
    "RoleName" text,
    "MenuId" integer
);
ALTER TABLE "Menu" ADD COLUMN IF NOT EXISTS "Area" text;
ALTER TABLE "Menu" ADD COLUMN IF NOT EXISTS "Action" text;
ALTER TABLE "Menu" ADD COLUMN IF NOT EXISTS "Controller" text;
ALTER TABLE "Menu" ADD COLUMN IF NOT EXISTS "Title" text;
ALTER TABLE "Menu" ADD COLUMN IF NOT EXISTS "RoleName" text;
ALTER TABLE "Menu" ADD COLUMN IF NOT EXISTS "MenuId" integer;

CREATE TABLE IF NOT EXISTS "Merchant" (
    "LastUpdateDate" timestamp,
    "CreationDate" timestamp,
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
    "MerchantParentId" integer,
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
    "MomoPayAccountId" bigint,
    "AggregatorAccountId" bigint,
    "IsAggregator" boolean NOT NULL DEFAULT false,
    "MerchantNameAr" text,
    "ContactPersonPhone" text,
    "IsMerchantApp" boolean NOT NULL DEFAULT false,
    "IsMobileSDK" boolean NOT NULL DEFAULT false,
    "SettlementId" integer,
    "TransactionLimitId" integer,
    "IsActive" boolean NOT NULL DEFAULT false,
    "ApplePayAccountId" bigint,
    "BankName" text,
    "BenefitAccountId" bigint,
    "CategoryCodeName" text,
    "IsDeleted" boolean NOT NULL DEFAULT false,
    "IsMDRExp" boolean NOT NULL DEFAULT false,
    "IsTokenized" boolean NOT NULL DEFAULT false,
    "SettlementAccountType" integer,
    "Terminals" integer NOT NULL DEFAULT 0,
    "TokenizationAccountId" bigint,
    "VPOSEnabled" boolean NOT NULL DEFAULT false,
    "YallaPay" boolean NOT NULL DEFAULT false,
    "QRLink" boolean NOT NULL DEFAULT false,
    "TotalCount" integer NOT NULL DEFAULT 0,
    "BankMDRTemplateId" integer NOT NULL DEFAULT 0,
    "BulkMerchantMasterId" bigint,
    "CanRefund" boolean NOT NULL DEFAULT false,
    "IsPayMobEnabled" boolean NOT NULL DEFAULT false,
    "MerchantPayLinkUrl" text,
    "CreditorAccountNumber" text,
    "CreditorBank" text,
    "SubMerchnatSettledTypeId" integer NOT NULL DEFAULT 0
);
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "LastUpdateDate" timestamp;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "CreationDate" timestamp;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "AcquirerId" text;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "Address1" text;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "AggregatorId" integer;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "AmountEnforce3DS" numeric;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "CategoryCodeId" bigint;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "CountryId" bigint;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "Enforce3DSecure" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "EPGAccountId" bigint;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsAuthCapture" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsAuthCaptureCyberSource" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsAuthCaptureEPG" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsAuthCaptureMPGS" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsAuthCaptureOneShotMPGS" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsBenefit" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsCyberSource" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsDomesticRoute" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsEPG" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsInvoiceCloud" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsMeeza" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsMeezaPreAuth" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsMIGS" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsMPGS" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsmVisa" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsNPG" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsPayLink" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsPayShield" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsPresentment" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsR2PBulk" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsSetmVisaBinRange" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsSingleMessageForMeeza" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsSVAAccount" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "MerchantParentId" integer;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsBankCommissionMerchant" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsTahweel" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsTerminalsActive" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsTouchPoint" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsUPG" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "Lang" text;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "Lat" text;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "MasterPathAccountId" bigint;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "MerchantId" numeric NOT NULL DEFAULT 0;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "MerchantName" text;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "MerchantSecureKey" text;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "mVisaAccountId" bigint;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "NotifySecretKey" text;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "NotifyURL" text;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "StateId" bigint;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "TermsAndConditions" text;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "TermsAndConditionsEnabled" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "TouchPointAccountId" bigint;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "UPGAccountId" bigint;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "WalletAccountId" bigint;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsSettledByAggregator" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "Logo" bytea;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsMoMoPay" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "MomoPayAccountId" bigint;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "AggregatorAccountId" bigint;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsAggregator" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "MerchantNameAr" text;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "ContactPersonPhone" text;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsMerchantApp" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsMobileSDK" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "SettlementId" integer;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "TransactionLimitId" integer;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsActive" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "ApplePayAccountId" bigint;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "BankName" text;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "BenefitAccountId" bigint;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "CategoryCodeName" text;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsDeleted" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsMDRExp" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsTokenized" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "SettlementAccountType" integer;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "Terminals" integer NOT NULL DEFAULT 0;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "TokenizationAccountId" bigint;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "VPOSEnabled" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "YallaPay" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "QRLink" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "BankMDRTemplateId" integer NOT NULL DEFAULT 0;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "BulkMerchantMasterId" bigint;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "CanRefund" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "IsPayMobEnabled" boolean NOT NULL DEFAULT false;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "MerchantPayLinkUrl" text;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "CreditorAccountNumber" text;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "CreditorBank" text;
ALTER TABLE "Merchant" ADD COLUMN IF NOT EXISTS "SubMerchnatSettledTypeId" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "MerchantActivationAudit" (
    "Id" bigserial PRIMARY KEY,
    "AuditDate" timestamp NOT NULL DEFAULT now(),
    "IsActive" boolean NOT NULL DEFAULT false,
    "MerchantRefId" integer NOT NULL DEFAULT 0
);
ALTER TABLE "MerchantActivationAudit" ADD COLUMN IF NOT EXISTS "AuditDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "MerchantActivationAudit" ADD COLUMN IF NOT EXISTS "IsActive" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantActivationAudit" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "MerchantBranch" (
    "Code" text,
    "Id" bigserial PRIMARY KEY,
    "MerchantName" text,
    "IsDeleted" boolean NOT NULL DEFAULT false,
    "MerchantRefId" integer NOT NULL DEFAULT 0,
    "Name" text
);
ALTER TABLE "MerchantBranch" ADD COLUMN IF NOT EXISTS "Code" text;
ALTER TABLE "MerchantBranch" ADD COLUMN IF NOT EXISTS "MerchantName" text;
ALTER TABLE "MerchantBranch" ADD COLUMN IF NOT EXISTS "IsDeleted" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantBranch" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantBranch" ADD COLUMN IF NOT EXISTS "Name" text;

CREATE TABLE IF NOT EXISTS "MerchantCategoryCode" (
    "CatName" text,
    "Id" serial PRIMARY KEY
);
ALTER TABLE "MerchantCategoryCode" ADD COLUMN IF NOT EXISTS "CatName" text;

CREATE TABLE IF NOT EXISTS "MerchantData" (
    "Id" bigserial PRIMARY KEY,
    "AggregatorMerchantId" numeric,
    "ApprovalDate" timestamp,
    "ApprovalUserId" integer,
    "BankId" bigint NOT NULL DEFAULT 0,
    "DeletionDate" timestamp NOT NULL DEFAULT now(),
    "DeletionUserId" integer,
    "IsLocked" boolean NOT NULL DEFAULT false,
    "MakerDate" timestamp,
    "MakerUserId" integer,
    "MerchantEmail" text,
    "MerchantID" numeric NOT NULL DEFAULT 0,
    "ParentMerchantId" numeric,
    "UpdatedDate" timestamp NOT NULL DEFAULT now()
);
ALTER TABLE "MerchantData" ADD COLUMN IF NOT EXISTS "AggregatorMerchantId" numeric;
ALTER TABLE "MerchantData" ADD COLUMN IF NOT EXISTS "ApprovalDate" timestamp;
ALTER TABLE "MerchantData" ADD COLUMN IF NOT EXISTS "ApprovalUserId" integer;
ALTER TABLE "MerchantData" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MerchantData" ADD COLUMN IF NOT EXISTS "DeletionDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "MerchantData" ADD COLUMN IF NOT EXISTS "DeletionUserId" integer;
ALTER TABLE "MerchantData" ADD COLUMN IF NOT EXISTS "IsLocked" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantData" ADD COLUMN IF NOT EXISTS "MakerDate" timestamp;
ALTER TABLE "MerchantData" ADD COLUMN IF NOT EXISTS "MakerUserId" integer;
ALTER TABLE "MerchantData" ADD COLUMN IF NOT EXISTS "MerchantEmail" text;
ALTER TABLE "MerchantData" ADD COLUMN IF NOT EXISTS "MerchantID" numeric NOT NULL DEFAULT 0;
ALTER TABLE "MerchantData" ADD COLUMN IF NOT EXISTS "ParentMerchantId" numeric;
ALTER TABLE "MerchantData" ADD COLUMN IF NOT EXISTS "UpdatedDate" timestamp NOT NULL DEFAULT now();

CREATE TABLE IF NOT EXISTS "MerchantDataDTF" (
    "ActiveECommerceTerminalCount" integer,
    "ActiveMiniPOSORPOSTerminalCount" integer,
    "ActiveDigQRTerminalCount" integer,
    "ActiveTerminalCount" integer,
    "CategoryCodeID" integer,
    "AcquirerId" text,
    "AggregatorId" integer,
    "BankId" bigint,
    "CategoryCodeId" bigint,
    "IsSVAAccount" boolean NOT NULL DEFAULT false,
    "MerchantId" numeric NOT NULL DEFAULT 0,
    "MerchantName" text,
    "MerchantRefId" integer NOT NULL DEFAULT 0,
    "SettlementId" integer,
    "WalletAccountId" bigint
);
ALTER TABLE "MerchantDataDTF" ADD COLUMN IF NOT EXISTS "ActiveECommerceTerminalCount" integer;
ALTER TABLE "MerchantDataDTF" ADD COLUMN IF NOT EXISTS "ActiveMiniPOSORPOSTerminalCount" integer;
ALTER TABLE "MerchantDataDTF" ADD COLUMN IF NOT EXISTS "ActiveDigQRTerminalCount" integer;
ALTER TABLE "MerchantDataDTF" ADD COLUMN IF NOT EXISTS "ActiveTerminalCount" integer;
ALTER TABLE "MerchantDataDTF" ADD COLUMN IF NOT EXISTS "CategoryCodeID" integer;
ALTER TABLE "MerchantDataDTF" ADD COLUMN IF NOT EXISTS "AcquirerId" text;
ALTER TABLE "MerchantDataDTF" ADD COLUMN IF NOT EXISTS "AggregatorId" integer;
ALTER TABLE "MerchantDataDTF" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "MerchantDataDTF" ADD COLUMN IF NOT EXISTS "CategoryCodeId" bigint;
ALTER TABLE "MerchantDataDTF" ADD COLUMN IF NOT EXISTS "IsSVAAccount" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantDataDTF" ADD COLUMN IF NOT EXISTS "MerchantId" numeric NOT NULL DEFAULT 0;
ALTER TABLE "MerchantDataDTF" ADD COLUMN IF NOT EXISTS "MerchantName" text;
ALTER TABLE "MerchantDataDTF" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantDataDTF" ADD COLUMN IF NOT EXISTS "SettlementId" integer;
ALTER TABLE "MerchantDataDTF" ADD COLUMN IF NOT EXISTS "WalletAccountId" bigint;

CREATE TABLE IF NOT EXISTS "MerchantDocument" (
    "FileName" text,
    "FilePath" text,
    "DocumentId" integer,
    "IsDeleted" boolean NOT NULL DEFAULT false
);
ALTER TABLE "MerchantDocument" ADD COLUMN IF NOT EXISTS "FileName" text;
ALTER TABLE "MerchantDocument" ADD COLUMN IF NOT EXISTS "FilePath" text;
ALTER TABLE "MerchantDocument" ADD COLUMN IF NOT EXISTS "DocumentId" integer;
ALTER TABLE "MerchantDocument" ADD COLUMN IF NOT EXISTS "IsDeleted" boolean NOT NULL DEFAULT false;

CREATE TABLE IF NOT EXISTS "MerchantDocuments" (
    "Id" bigserial PRIMARY KEY,
    "CreationDate" timestamp NOT NULL DEFAULT now(),
    "DocumentId" integer,
    "FileName" text,
    "FilePath" text,
    "IsDeleted" boolean NOT NULL DEFAULT false,
    "LastUpdateDate" timestamp,
    "MerchantRefID" integer NOT NULL DEFAULT 0
);
ALTER TABLE "MerchantDocuments" ADD COLUMN IF NOT EXISTS "CreationDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "MerchantDocuments" ADD COLUMN IF NOT EXISTS "DocumentId" integer;
ALTER TABLE "MerchantDocuments" ADD COLUMN IF NOT EXISTS "FileName" text;
ALTER TABLE "MerchantDocuments" ADD COLUMN IF NOT EXISTS "FilePath" text;
ALTER TABLE "MerchantDocuments" ADD COLUMN IF NOT EXISTS "IsDeleted" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantDocuments" ADD COLUMN IF NOT EXISTS "LastUpdateDate" timestamp;
ALTER TABLE "MerchantDocuments" ADD COLUMN IF NOT EXISTS "MerchantRefID" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "MerchantFraudReport" (
    "AcquiringMerchantID" text,
    "ActionType" integer NOT NULL DEFAULT 0,
    "Address1" text,
    "Address2" text,
    "AggregatorId" integer,
    "ApprovedBy" text,
    "BACC" text,
    "CanRefund" boolean NOT NULL DEFAULT false,
    "CommercialRegistrationNumber" text,
    "ContactNumber" text,
    "CreationDate" timestamp,
    "CreationUser" text,
    "Currency" text,
    "DailyLimitAmount" text,
    "EmailAddress" text,
    "IsAggregator" boolean NOT NULL DEFAULT false,
    "IsSVA" boolean NOT NULL DEFAULT false,
    "LastModificationDate" timestamp,
    "Latitude" text,
    "Longitude" text,
    "MaxTransactionAmount" text,
    "MaxTransactionCountPerDay" text,
    "MDREnabled" boolean NOT NULL DEFAULT false,
    "MDRExceptional" boolean NOT NULL DEFAULT false,
    "MeezaEnabled" boolean NOT NULL DEFAULT false,
    "MerchantCategoryCode" text,
    "MerchantCategoryName" text,
    "MerchantCity" text,
    "MerchantId" text,
    "MerchantName" text,
    "MinTransactionAmount" text,
    "MonthlyLimitAmount" text,
    "mVisaEnabled" boolean NOT NULL DEFAULT false,
    "mVisaId" text,
    "NumberOfBranches" text,
    "NumberOfTerminals" text,
    "ParentMerchantID" text,
    "PayLinkEnabled" boolean NOT NULL DEFAULT false,
    "TahweelEnabled" boolean NOT NULL DEFAULT false,
    "TahweelId" text,
    "TahweelMobileNumber" text
);
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "AcquiringMerchantID" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "ActionType" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "Address1" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "Address2" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "AggregatorId" integer;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "ApprovedBy" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "BACC" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "CanRefund" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "CommercialRegistrationNumber" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "ContactNumber" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "CreationDate" timestamp;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "CreationUser" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "Currency" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "DailyLimitAmount" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "EmailAddress" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "IsAggregator" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "IsSVA" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "LastModificationDate" timestamp;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "Latitude" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "Longitude" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "MaxTransactionAmount" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "MaxTransactionCountPerDay" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "MDREnabled" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "MDRExceptional" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "MeezaEnabled" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "MerchantCategoryCode" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "MerchantCategoryName" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "MerchantCity" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "MerchantId" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "MerchantName" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "MinTransactionAmount" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "MonthlyLimitAmount" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "mVisaEnabled" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "mVisaId" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "NumberOfBranches" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "NumberOfTerminals" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "ParentMerchantID" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "PayLinkEnabled" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "TahweelEnabled" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "TahweelId" text;
ALTER TABLE "MerchantFraudReport" ADD COLUMN IF NOT EXISTS "TahweelMobileNumber" text;

CREATE TABLE IF NOT EXISTS "MerchantMDR" (
    "Id" bigserial PRIMARY KEY,
    "MerchantSettlementId" bigint NOT NULL DEFAULT 0,
    "ChannelId" integer,
    "TerminalTypeId" integer,
    "VersionStatus" integer NOT NULL DEFAULT 0,
    "MDRType" integer NOT NULL DEFAULT 0,
    "MaxMDRLimits" numeric NOT NULL DEFAULT 0,
    "MDRFlat" numeric NOT NULL DEFAULT 0,
    "MDRValue" numeric NOT NULL DEFAULT 0,
    "MinMDRLimits" numeric NOT NULL DEFAULT 0
);
ALTER TABLE "MerchantMDR" ADD COLUMN IF NOT EXISTS "MerchantSettlementId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MerchantMDR" ADD COLUMN IF NOT EXISTS "ChannelId" integer;
ALTER TABLE "MerchantMDR" ADD COLUMN IF NOT EXISTS "TerminalTypeId" integer;
ALTER TABLE "MerchantMDR" ADD COLUMN IF NOT EXISTS "VersionStatus" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantMDR" ADD COLUMN IF NOT EXISTS "MDRType" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantMDR" ADD COLUMN IF NOT EXISTS "MaxMDRLimits" numeric NOT NULL DEFAULT 0;
ALTER TABLE "MerchantMDR" ADD COLUMN IF NOT EXISTS "MDRFlat" numeric NOT NULL DEFAULT 0;
ALTER TABLE "MerchantMDR" ADD COLUMN IF NOT EXISTS "MDRValue" numeric NOT NULL DEFAULT 0;
ALTER TABLE "MerchantMDR" ADD COLUMN IF NOT EXISTS "MinMDRLimits" numeric NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "MerchantMDRExceptional" (
    "ChanelId" integer NOT NULL DEFAULT 0,
    "AmountFrom" text,
    "AmountTo" text,
    "BinFrom" text,
    "BinTo" text,
    "CreateDate" timestamp NOT NULL DEFAULT now(),
    "DateFrom" text,
    "DateTo" text,
    "Id" bigserial PRIMARY KEY,
    "InstallmentMonths" text,
    "IsDeleted" boolean NOT NULL DEFAULT false,
    "MaxMDRLimits" text,
    "MDRFlat" text,
    "MDRGuid" uuid,
    "MDRValue" text,
    "MerchantCatCodeId" text,
    "MerchantId" text,
    "MerchantMDRExpTemplateId" bigint NOT NULL DEFAULT 0,
    "MinMDRLimits" text,
    "TerminalTypeId" integer NOT NULL DEFAULT 0
);
ALTER TABLE "MerchantMDRExceptional" ADD COLUMN IF NOT EXISTS "ChanelId" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantMDRExceptional" ADD COLUMN IF NOT EXISTS "AmountFrom" text;
ALTER TABLE "MerchantMDRExceptional" ADD COLUMN IF NOT EXISTS "AmountTo" text;
ALTER TABLE "MerchantMDRExceptional" ADD COLUMN IF NOT EXISTS "BinFrom" text;
ALTER TABLE "MerchantMDRExceptional" ADD COLUMN IF NOT EXISTS "BinTo" text;
ALTER TABLE "MerchantMDRExceptional" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "MerchantMDRExceptional" ADD COLUMN IF NOT EXISTS "DateFrom" text;
ALTER TABLE "MerchantMDRExceptional" ADD COLUMN IF NOT EXISTS "DateTo" text;
ALTER TABLE "MerchantMDRExceptional" ADD COLUMN IF NOT EXISTS "InstallmentMonths" text;
ALTER TABLE "MerchantMDRExceptional" ADD COLUMN IF NOT EXISTS "IsDeleted" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantMDRExceptional" ADD COLUMN IF NOT EXISTS "MaxMDRLimits" text;
ALTER TABLE "MerchantMDRExceptional" ADD COLUMN IF NOT EXISTS "MDRFlat" text;
ALTER TABLE "MerchantMDRExceptional" ADD COLUMN IF NOT EXISTS "MDRGuid" uuid;
ALTER TABLE "MerchantMDRExceptional" ADD COLUMN IF NOT EXISTS "MDRValue" text;
ALTER TABLE "MerchantMDRExceptional" ADD COLUMN IF NOT EXISTS "MerchantCatCodeId" text;
ALTER TABLE "MerchantMDRExceptional" ADD COLUMN IF NOT EXISTS "MerchantId" text;
ALTER TABLE "MerchantMDRExceptional" ADD COLUMN IF NOT EXISTS "MerchantMDRExpTemplateId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MerchantMDRExceptional" ADD COLUMN IF NOT EXISTS "MinMDRLimits" text;
ALTER TABLE "MerchantMDRExceptional" ADD COLUMN IF NOT EXISTS "TerminalTypeId" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "MerchantMDRExpTemplate" (
    "VersionStatus" integer NOT NULL DEFAULT 0,
    "MerchantSettlementId" bigint NOT NULL DEFAULT 0,
    "Id" bigserial PRIMARY KEY,
    "ChanelId" integer NOT NULL DEFAULT 0,
    "RuleOrder" text,
    "TerminalTypeId" integer NOT NULL DEFAULT 0,
    "IsAmountRule" boolean NOT NULL DEFAULT false,
    "IsBinRule" boolean NOT NULL DEFAULT false,
    "IsInstallment" boolean NOT NULL DEFAULT false,
    "IsMCCRule" boolean NOT NULL DEFAULT false,
    "IsMIDRule" boolean NOT NULL DEFAULT false,
    "IsSeasonalRule" boolean NOT NULL DEFAULT false
);
ALTER TABLE "MerchantMDRExpTemplate" ADD COLUMN IF NOT EXISTS "VersionStatus" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantMDRExpTemplate" ADD COLUMN IF NOT EXISTS "MerchantSettlementId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MerchantMDRExpTemplate" ADD COLUMN IF NOT EXISTS "ChanelId" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantMDRExpTemplate" ADD COLUMN IF NOT EXISTS "RuleOrder" text;
ALTER TABLE "MerchantMDRExpTemplate" ADD COLUMN IF NOT EXISTS "TerminalTypeId" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantMDRExpTemplate" ADD COLUMN IF NOT EXISTS "IsAmountRule" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantMDRExpTemplate" ADD COLUMN IF NOT EXISTS "IsBinRule" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantMDRExpTemplate" ADD COLUMN IF NOT EXISTS "IsInstallment" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantMDRExpTemplate" ADD COLUMN IF NOT EXISTS "IsMCCRule" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantMDRExpTemplate" ADD COLUMN IF NOT EXISTS "IsMIDRule" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantMDRExpTemplate" ADD COLUMN IF NOT EXISTS "IsSeasonalRule" boolean NOT NULL DEFAULT false;

CREATE TABLE IF NOT EXISTS "MerchantRequest" (
    "Id" bigserial PRIMARY KEY,
    "MerchantRefId" integer NOT NULL DEFAULT 0,
    "MerchantBranchId" bigint,
    "TerminalNodeId" integer NOT NULL DEFAULT 0,
    "RequestTypeId" integer,
    "SeverityTypeId" integer,
    "RequestDetails" text,
    "RequestDateTime" timestamp,
    "IsHandled" boolean,
    "CloseDate" timestamp,
    "CreatorId" integer
);
ALTER TABLE "MerchantRequest" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantRequest" ADD COLUMN IF NOT EXISTS "MerchantBranchId" bigint;
ALTER TABLE "MerchantRequest" ADD COLUMN IF NOT EXISTS "TerminalNodeId" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantRequest" ADD COLUMN IF NOT EXISTS "RequestTypeId" integer;
ALTER TABLE "MerchantRequest" ADD COLUMN IF NOT EXISTS "SeverityTypeId" integer;
ALTER TABLE "MerchantRequest" ADD COLUMN IF NOT EXISTS "RequestDetails" text;
ALTER TABLE "MerchantRequest" ADD COLUMN IF NOT EXISTS "RequestDateTime" timestamp;
ALTER TABLE "MerchantRequest" ADD COLUMN IF NOT EXISTS "IsHandled" boolean;
ALTER TABLE "MerchantRequest" ADD COLUMN IF NOT EXISTS "CloseDate" timestamp;
ALTER TABLE "MerchantRequest" ADD COLUMN IF NOT EXISTS "CreatorId" integer;

CREATE TABLE IF NOT EXISTS "MerchantRequestMessage" (
    "Id" bigserial PRIMARY KEY,
    "MerchantRequestId" bigint NOT NULL DEFAULT 0,
    "UserId" integer,
    "bankId" bigint,
    "MessageDetails" text,
    "MessageDateTime" timestamp NOT NULL DEFAULT now()
);
ALTER TABLE "MerchantRequestMessage" ADD COLUMN IF NOT EXISTS "MerchantRequestId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MerchantRequestMessage" ADD COLUMN IF NOT EXISTS "UserId" integer;
ALTER TABLE "MerchantRequestMessage" ADD COLUMN IF NOT EXISTS "bankId" bigint;
ALTER TABLE "MerchantRequestMessage" ADD COLUMN IF NOT EXISTS "MessageDetails" text;
ALTER TABLE "MerchantRequestMessage" ADD COLUMN IF NOT EXISTS "MessageDateTime" timestamp NOT NULL DEFAULT now();

CREATE TABLE IF NOT EXISTS "MerchantSVANodeReport" (
    "Id" bigserial PRIMARY KEY,
    "ClosingBalance" text,
    "FundMovement" text,
    "MerchantRefID" integer NOT NULL DEFAULT 0,
    "OpeningBalance" text,
    "SVADate" timestamp
);
ALTER TABLE "MerchantSVANodeReport" ADD COLUMN IF NOT EXISTS "ClosingBalance" text;
ALTER TABLE "MerchantSVANodeReport" ADD COLUMN IF NOT EXISTS "FundMovement" text;
ALTER TABLE "MerchantSVANodeReport" ADD COLUMN IF NOT EXISTS "MerchantRefID" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantSVANodeReport" ADD COLUMN IF NOT EXISTS "OpeningBalance" text;
ALTER TABLE "MerchantSVANodeReport" ADD COLUMN IF NOT EXISTS "SVADate" timestamp;

CREATE TABLE IF NOT EXISTS "MerchantSettlement" (
    "Id" bigserial PRIMARY KEY,
    "SettBankAccName" text,
    "SettBankAccNumber" text,
    "SettlementAccountType" integer NOT NULL DEFAULT 0,
    "SettCurrency" text,
    "SettCountry" text,
    "SettDuration" integer NOT NULL DEFAULT 0
);
ALTER TABLE "MerchantSettlement" ADD COLUMN IF NOT EXISTS "SettBankAccName" text;
ALTER TABLE "MerchantSettlement" ADD COLUMN IF NOT EXISTS "SettBankAccNumber" text;
ALTER TABLE "MerchantSettlement" ADD COLUMN IF NOT EXISTS "SettlementAccountType" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantSettlement" ADD COLUMN IF NOT EXISTS "SettCurrency" text;
ALTER TABLE "MerchantSettlement" ADD COLUMN IF NOT EXISTS "SettCountry" text;
ALTER TABLE "MerchantSettlement" ADD COLUMN IF NOT EXISTS "SettDuration" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "MerchantSettlementTransaction" (
    "AcquiringInstitutionIdentificationCodePOS" text,
    "ReceiptToken" text,
    "AMSTransactionId" integer NOT NULL DEFAULT 0,
    "AcqFees" integer,
    "AggregatorId" integer,
    "Amount" numeric,
    "CardHolderName" text,
    "CardNo" text,
    "CategoryCodeID" integer,
    "CityName" text,
    "CountryName" text,
    "Currency" text,
    "Date" timestamp,
    "DTFTxnActionCode" integer NOT NULL DEFAULT 0,
    "ExternalReceiptNo" text,
    "FeeAmount" numeric,
    "HostRefId" integer NOT NULL DEFAULT 0,
    "ID" bigint NOT NULL DEFAULT 0,
    "IsRefund" boolean NOT NULL DEFAULT false,
    "IsSettledByAggregator" boolean NOT NULL DEFAULT false,
    "IsSVAAccount" boolean NOT NULL DEFAULT false,
    "MDRCalculatedRate" numeric,
    "MDRCalculatedValue" numeric,
    "MDRCalculationMethod" text,
    "MerchantAcquirerId" text,
    "MerchantAddress" text,
    "MerchantBranchCode" text,
    "MerchantBranchId" integer NOT NULL DEFAULT 0,
    "MerchantFinancialAccount" text,
    "MerchantId" numeric,
    "MerchantRefId" integer,
    "Mobile" text,
    "MVisaAccountNumber" text,
    "OriginalMerchantRefId" integer,
    "OriginalTxnId" bigint,
    "TahweelMerchantID" text,
    "TerminalId" numeric NOT NULL DEFAULT 0,
    "TerminalName" text,
    "TipAmount" numeric,
    "TotalTransactionAmount" bigint,
    "TransactionReference" text,
    "TxnTypeId" integer NOT NULL DEFAULT 0,
    "ResponseCode" integer
);
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "AcquiringInstitutionIdentificationCodePOS" text;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "ReceiptToken" text;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "AMSTransactionId" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "AcqFees" integer;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "AggregatorId" integer;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "Amount" numeric;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "CardHolderName" text;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "CardNo" text;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "CategoryCodeID" integer;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "CityName" text;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "CountryName" text;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "Currency" text;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "Date" timestamp;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "DTFTxnActionCode" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "ExternalReceiptNo" text;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "FeeAmount" numeric;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "HostRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "ID" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "IsRefund" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "IsSettledByAggregator" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "IsSVAAccount" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "MDRCalculatedRate" numeric;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "MDRCalculatedValue" numeric;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "MDRCalculationMethod" text;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "MerchantAcquirerId" text;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "MerchantAddress" text;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "MerchantBranchCode" text;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "MerchantBranchId" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "MerchantFinancialAccount" text;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "MerchantId" numeric;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "Mobile" text;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "MVisaAccountNumber" text;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "OriginalMerchantRefId" integer;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "OriginalTxnId" bigint;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "TahweelMerchantID" text;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "TerminalId" numeric NOT NULL DEFAULT 0;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "TerminalName" text;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "TipAmount" numeric;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "TotalTransactionAmount" bigint;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "TransactionReference" text;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "TxnTypeId" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "ResponseCode" integer;

CREATE TABLE IF NOT EXISTS "MerchantSettlementTransactionSVA" (
    "AcqFees" integer,
    "AggregatorId" integer,
    "Amount" numeric,
    "AMSTransactionId" integer NOT NULL DEFAULT 0,
    "Date" timestamp,
    "FeeAmount" numeric,
    "HostRefId" integer NOT NULL DEFAULT 0,
    "ID" bigint NOT NULL DEFAULT 0,
    "IsSettled" boolean NOT NULL DEFAULT false,
    "IsSettledByAggregator" boolean NOT NULL DEFAULT false,
    "MDRCalculatedRate" numeric,
    "MDRCalculatedValue" numeric,
    "MDRCalculationMethod" text,
    "MerchantRefId" integer,
    "NetAmount" numeric,
    "NetAmountAgg" numeric,
    "OriginalMerchantRefId" integer,
    "OriginalTxnId" bigint,
    "TipAmount" numeric,
    "TotalTransactionAmount" numeric,
    "TxnTypeId" integer NOT NULL DEFAULT 0
);
ALTER TABLE "MerchantSettlementTransactionSVA" ADD COLUMN IF NOT EXISTS "AcqFees" integer;
ALTER TABLE "MerchantSettlementTransactionSVA" ADD COLUMN IF NOT EXISTS "AggregatorId" integer;
ALTER TABLE "MerchantSettlementTransactionSVA" ADD COLUMN IF NOT EXISTS "Amount" numeric;
ALTER TABLE "MerchantSettlementTransactionSVA" ADD COLUMN IF NOT EXISTS "AMSTransactionId" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantSettlementTransactionSVA" ADD COLUMN IF NOT EXISTS "Date" timestamp;
ALTER TABLE "MerchantSettlementTransactionSVA" ADD COLUMN IF NOT EXISTS "FeeAmount" numeric;
ALTER TABLE "MerchantSettlementTransactionSVA" ADD COLUMN IF NOT EXISTS "HostRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantSettlementTransactionSVA" ADD COLUMN IF NOT EXISTS "ID" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MerchantSettlementTransactionSVA" ADD COLUMN IF NOT EXISTS "IsSettled" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantSettlementTransactionSVA" ADD COLUMN IF NOT EXISTS "IsSettledByAggregator" boolean NOT NULL DEFAULT false;
ALTER TABLE "MerchantSettlementTransactionSVA" ADD COLUMN IF NOT EXISTS "MDRCalculatedRate" numeric;
ALTER TABLE "MerchantSettlementTransactionSVA" ADD COLUMN IF NOT EXISTS "MDRCalculatedValue" numeric;
ALTER TABLE "MerchantSettlementTransactionSVA" ADD COLUMN IF NOT EXISTS "MDRCalculationMethod" text;
ALTER TABLE "MerchantSettlementTransactionSVA" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer;
ALTER TABLE "MerchantSettlementTransactionSVA" ADD COLUMN IF NOT EXISTS "NetAmount" numeric;
ALTER TABLE "MerchantSettlementTransactionSVA" ADD COLUMN IF NOT EXISTS "NetAmountAgg" numeric;
ALTER TABLE "MerchantSettlementTransactionSVA" ADD COLUMN IF NOT EXISTS "OriginalMerchantRefId" integer;
ALTER TABLE "MerchantSettlementTransactionSVA" ADD COLUMN IF NOT EXISTS "OriginalTxnId" bigint;
ALTER TABLE "MerchantSettlementTransactionSVA" ADD COLUMN IF NOT EXISTS "TipAmount" numeric;
ALTER TABLE "MerchantSettlementTransactionSVA" ADD COLUMN IF NOT EXISTS "TotalTransactionAmount" numeric;
ALTER TABLE "MerchantSettlementTransactionSVA" ADD COLUMN IF NOT EXISTS "TxnTypeId" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "MerchantWithActiveTerminal" (
    "AcquirerId" text,
    "ActiveDigQRTerminalCount" integer,
    "ActiveECommerceTerminalCount" integer,
    "ActiveMiniPOSORPOSTerminalCount" integer,
    "ActiveTerminalCount" integer,
    "Aggregator" integer NOT NULL DEFAULT 0,
    "CategoryCodeID" integer,
    "MerchantApp" integer NOT NULL DEFAULT 0,
    "MerchantFinancialAccount" text,
    "MerchantId" numeric,
    "MobileSDK" integer NOT NULL DEFAULT 0,
    "Paylink" integer NOT NULL DEFAULT 0
);
ALTER TABLE "MerchantWithActiveTerminal" ADD COLUMN IF NOT EXISTS "AcquirerId" text;
ALTER TABLE "MerchantWithActiveTerminal" ADD COLUMN IF NOT EXISTS "ActiveDigQRTerminalCount" integer;
ALTER TABLE "MerchantWithActiveTerminal" ADD COLUMN IF NOT EXISTS "ActiveECommerceTerminalCount" integer;
ALTER TABLE "MerchantWithActiveTerminal" ADD COLUMN IF NOT EXISTS "ActiveMiniPOSORPOSTerminalCount" integer;
ALTER TABLE "MerchantWithActiveTerminal" ADD COLUMN IF NOT EXISTS "ActiveTerminalCount" integer;
ALTER TABLE "MerchantWithActiveTerminal" ADD COLUMN IF NOT EXISTS "Aggregator" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantWithActiveTerminal" ADD COLUMN IF NOT EXISTS "CategoryCodeID" integer;
ALTER TABLE "MerchantWithActiveTerminal" ADD COLUMN IF NOT EXISTS "MerchantApp" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantWithActiveTerminal" ADD COLUMN IF NOT EXISTS "MerchantFinancialAccount" text;
ALTER TABLE "MerchantWithActiveTerminal" ADD COLUMN IF NOT EXISTS "MerchantId" numeric;
ALTER TABLE "MerchantWithActiveTerminal" ADD COLUMN IF NOT EXISTS "MobileSDK" integer NOT NULL DEFAULT 0;
ALTER TABLE "MerchantWithActiveTerminal" ADD COLUMN IF NOT EXISTS "Paylink" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "MiGSAccount" (
    "Id" serial PRIMARY KEY,
    "MerchantRefId" integer NOT NULL DEFAULT 0,
    "BankId" bigint NOT NULL DEFAULT 0,
    "BankHostId" integer,
    "AMAAccessCode" text,
    "AMAMerchantId" text,
    "AMAPassword" text,
    "AMASecretHashKey" text,
    "AMAUser" text,
    "IsDeleted" boolean NOT NULL DEFAULT false
);
ALTER TABLE "MiGSAccount" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "MiGSAccount" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MiGSAccount" ADD COLUMN IF NOT EXISTS "BankHostId" integer;
ALTER TABLE "MiGSAccount" ADD COLUMN IF NOT EXISTS "AMAAccessCode" text;
ALTER TABLE "MiGSAccount" ADD COLUMN IF NOT EXISTS "AMAMerchantId" text;
ALTER TABLE "MiGSAccount" ADD COLUMN IF NOT EXISTS "AMAPassword" text;
ALTER TABLE "MiGSAccount" ADD COLUMN IF NOT EXISTS "AMASecretHashKey" text;
ALTER TABLE "MiGSAccount" ADD COLUMN IF NOT EXISTS "AMAUser" text;
ALTER TABLE "MiGSAccount" ADD COLUMN IF NOT EXISTS "IsDeleted" boolean NOT NULL DEFAULT false;

CREATE TABLE IF NOT EXISTS "MomoPayAccount" (
    "MomoPayMobileNumber" text,
    "Id" bigserial PRIMARY KEY,
    "EnableMomoQRGenerator" boolean NOT NULL DEFAULT false,
    "IsCommission" boolean NOT NULL DEFAULT false,
    "IsDelivery" boolean NOT NULL DEFAULT false,
    "IsLogisticFees" boolean NOT NULL DEFAULT false,
    "IsMaster" boolean NOT NULL DEFAULT false,
    "APIUserId" text,
    "APIUserPassword" text,
    "AllowTransferCommissionAmount" boolean NOT NULL DEFAULT false
);
ALTER TABLE "MomoPayAccount" ADD COLUMN IF NOT EXISTS "MomoPayMobileNumber" text;
ALTER TABLE "MomoPayAccount" ADD COLUMN IF NOT EXISTS "EnableMomoQRGenerator" boolean NOT NULL DEFAULT false;
ALTER TABLE "MomoPayAccount" ADD COLUMN IF NOT EXISTS "IsCommission" boolean NOT NULL DEFAULT false;
ALTER TABLE "MomoPayAccount" ADD COLUMN IF NOT EXISTS "IsDelivery" boolean NOT NULL DEFAULT false;
ALTER TABLE "MomoPayAccount" ADD COLUMN IF NOT EXISTS "IsLogisticFees" boolean NOT NULL DEFAULT false;
ALTER TABLE "MomoPayAccount" ADD COLUMN IF NOT EXISTS "IsMaster" boolean NOT NULL DEFAULT false;
ALTER TABLE "MomoPayAccount" ADD COLUMN IF NOT EXISTS "APIUserId" text;
ALTER TABLE "MomoPayAccount" ADD COLUMN IF NOT EXISTS "APIUserPassword" text;
ALTER TABLE "MomoPayAccount" ADD COLUMN IF NOT EXISTS "AllowTransferCommissionAmount" boolean NOT NULL DEFAULT false;

CREATE TABLE IF NOT EXISTS "MomoPayAutoSettelmentTransactions" (
    "Id" bigserial PRIMARY KEY,
    "TransactionId" bigint NOT NULL DEFAULT 0,
    "CreationDate" timestamp NOT NULL DEFAULT now(),
    "SettelmentDate" timestamp NOT NULL DEFAULT now(),
    "Source" integer NOT NULL DEFAULT 0,
    "IsRefund" boolean NOT NULL DEFAULT false,
    "IsSettled" boolean NOT NULL DEFAULT false
);
ALTER TABLE "MomoPayAutoSettelmentTransactions" ADD COLUMN IF NOT EXISTS "TransactionId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MomoPayAutoSettelmentTransactions" ADD COLUMN IF NOT EXISTS "CreationDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "MomoPayAutoSettelmentTransactions" ADD COLUMN IF NOT EXISTS "SettelmentDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "MomoPayAutoSettelmentTransactions" ADD COLUMN IF NOT EXISTS "Source" integer NOT NULL DEFAULT 0;
ALTER TABLE "MomoPayAutoSettelmentTransactions" ADD COLUMN IF NOT EXISTS "IsRefund" boolean NOT NULL DEFAULT false;
ALTER TABLE "MomoPayAutoSettelmentTransactions" ADD COLUMN IF NOT EXISTS "IsSettled" boolean NOT NULL DEFAULT false;

CREATE TABLE IF NOT EXISTS "MomoPayCallBackRequest" (
    "Id" bigserial PRIMARY KEY,
    "CallBackStatus" integer NOT NULL DEFAULT 0,
    "CallBackType" integer NOT NULL DEFAULT 0,
    "HostRefId" integer NOT NULL DEFAULT 0,
    "IdGuid" uuid,
    "MerchantReference" text,
    "MerchantRefId" integer,
    "MobileNumber" text,
    "MomoPayApiPassword" text,
    "MomoPayApiUser" text,
    "MomoPaySubMerchantsData" text,
    "RequestStr" text,
    "TerminalNodeId" bigint,
    "TransactionId" bigint,
    "MasterTransactionId" bigint,
    "TransactionAmount" bigint NOT NULL DEFAULT 0,
    "TransactionDeliveryAmount" bigint,
    "TransactionLogisticFees" bigint,
    "MerchantBalance" bigint,
    "MerchantDebt" bigint,
    "IsProcessing" boolean NOT NULL DEFAULT false,
    "ResponseStr" text,
    "AuthReqId" text,
    "BaseURL" text,
    "CallBackURL" text
);
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "CallBackStatus" integer NOT NULL DEFAULT 0;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "CallBackType" integer NOT NULL DEFAULT 0;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "HostRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "IdGuid" uuid;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "MerchantReference" text;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer;
ALTER TABLE "MomoPayCallBackRequest" ALTER COLUMN "MerchantRefId" DROP NOT NULL;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "MobileNumber" text;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "MomoPayApiPassword" text;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "MomoPayApiUser" text;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "MomoPaySubMerchantsData" text;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "RequestStr" text;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "TerminalNodeId" bigint;
ALTER TABLE "MomoPayCallBackRequest" ALTER COLUMN "TerminalNodeId" DROP NOT NULL;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "TransactionId" bigint;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "MasterTransactionId" bigint;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "TransactionAmount" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "TransactionDeliveryAmount" bigint;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "TransactionLogisticFees" bigint;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "MerchantBalance" bigint;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "MerchantDebt" bigint;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "IsProcessing" boolean NOT NULL DEFAULT false;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "ResponseStr" text;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "AuthReqId" text;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "BaseURL" text;
ALTER TABLE "MomoPayCallBackRequest" ADD COLUMN IF NOT EXISTS "CallBackURL" text;

CREATE TABLE IF NOT EXISTS "MomoPayHoldRefundRequest" (
    "Id" bigserial PRIMARY KEY,
    "MerchantRefId" integer NOT NULL DEFAULT 0,
    "RefundTransactionAmount" bigint NOT NULL DEFAULT 0,
    "Status" integer NOT NULL DEFAULT 0
);
ALTER TABLE "MomoPayHoldRefundRequest" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "MomoPayHoldRefundRequest" ADD COLUMN IF NOT EXISTS "RefundTransactionAmount" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MomoPayHoldRefundRequest" ADD COLUMN IF NOT EXISTS "Status" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "MomoPayRefundTxnDetails" (
    "Id" bigserial PRIMARY KEY,
    "DateTime" timestamp,
    "TransactionId" bigint,
    "MasterTransactionId" bigint,
    "MerchantRefId" integer NOT NULL DEFAULT 0,
    "TerminalNodeId" integer,
    "Reason" text,
    "Stage" integer,
    "Status" integer,
    "TransactionAmount" numeric,
    "TransactionDeliveryAmount" numeric,
    "TransactionLogisticFees" numeric
);
ALTER TABLE "MomoPayRefundTxnDetails" ADD COLUMN IF NOT EXISTS "DateTime" timestamp;
ALTER TABLE "MomoPayRefundTxnDetails" ADD COLUMN IF NOT EXISTS "TransactionId" bigint;
ALTER TABLE "MomoPayRefundTxnDetails" ADD COLUMN IF NOT EXISTS "MasterTransactionId" bigint;
ALTER TABLE "MomoPayRefundTxnDetails" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "MomoPayRefundTxnDetails" ADD COLUMN IF NOT EXISTS "TerminalNodeId" integer;
ALTER TABLE "MomoPayRefundTxnDetails" ADD COLUMN IF NOT EXISTS "Reason" text;
ALTER TABLE "MomoPayRefundTxnDetails" ADD COLUMN IF NOT EXISTS "Stage" integer;
ALTER TABLE "MomoPayRefundTxnDetails" ADD COLUMN IF NOT EXISTS "Status" integer;
ALTER TABLE "MomoPayRefundTxnDetails" ADD COLUMN IF NOT EXISTS "TransactionAmount" numeric;
ALTER TABLE "MomoPayRefundTxnDetails" ADD COLUMN IF NOT EXISTS "TransactionDeliveryAmount" numeric;
ALTER TABLE "MomoPayRefundTxnDetails" ADD COLUMN IF NOT EXISTS "TransactionLogisticFees" numeric;

CREATE TABLE IF NOT EXISTS "MomoPaySettelmentAfterDelivery" (
    "OriginalId" bigint,
    "IsRefund" boolean NOT NULL DEFAULT false,
    "Id" bigserial PRIMARY KEY,
    "MasterTransactionId" bigint,
    "TransactionId" bigint,
    "MerchantRefId" integer NOT NULL DEFAULT 0,
    "TerminalNodeId" integer,
    "Amount" numeric,
    "DeliveryAmount" numeric,
    "CommissionAmount" numeric,
    "LogisticFeesAmount" numeric,
    "DeliveryOriginalId" bigint,
    "CommissionOriginalId" bigint,
    "LogisticFeesOriginalId" bigint,
    "Status" integer,
    "CreateDate" timestamp NOT NULL DEFAULT now(),
    "IsSettled" boolean NOT NULL DEFAULT false,
    "ServiceName" text,
    "source" integer
);
ALTER TABLE "MomoPaySettelmentAfterDelivery" ADD COLUMN IF NOT EXISTS "OriginalId" bigint;
ALTER TABLE "MomoPaySettelmentAfterDelivery" ADD COLUMN IF NOT EXISTS "IsRefund" boolean NOT NULL DEFAULT false;
ALTER TABLE "MomoPaySettelmentAfterDelivery" ADD COLUMN IF NOT EXISTS "MasterTransactionId" bigint;
ALTER TABLE "MomoPaySettelmentAfterDelivery" ADD COLUMN IF NOT EXISTS "TransactionId" bigint;
ALTER TABLE "MomoPaySettelmentAfterDelivery" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "MomoPaySettelmentAfterDelivery" ADD COLUMN IF NOT EXISTS "TerminalNodeId" integer;
ALTER TABLE "MomoPaySettelmentAfterDelivery" ADD COLUMN IF NOT EXISTS "Amount" numeric;
ALTER TABLE "MomoPaySettelmentAfterDelivery" ADD COLUMN IF NOT EXISTS "DeliveryAmount" numeric;
ALTER TABLE "MomoPaySettelmentAfterDelivery" ADD COLUMN IF NOT EXISTS "CommissionAmount" numeric;
ALTER TABLE "MomoPaySettelmentAfterDelivery" ADD COLUMN IF NOT EXISTS "LogisticFeesAmount" numeric;
ALTER TABLE "MomoPaySettelmentAfterDelivery" ADD COLUMN IF NOT EXISTS "DeliveryOriginalId" bigint;
ALTER TABLE "MomoPaySettelmentAfterDelivery" ADD COLUMN IF NOT EXISTS "CommissionOriginalId" bigint;
ALTER TABLE "MomoPaySettelmentAfterDelivery" ADD COLUMN IF NOT EXISTS "LogisticFeesOriginalId" bigint;
ALTER TABLE "MomoPaySettelmentAfterDelivery" ADD COLUMN IF NOT EXISTS "Status" integer;
ALTER TABLE "MomoPaySettelmentAfterDelivery" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "MomoPaySettelmentAfterDelivery" ADD COLUMN IF NOT EXISTS "IsSettled" boolean NOT NULL DEFAULT false;
ALTER TABLE "MomoPaySettelmentAfterDelivery" ADD COLUMN IF NOT EXISTS "ServiceName" text;
ALTER TABLE "MomoPaySettelmentAfterDelivery" ADD COLUMN IF NOT EXISTS "source" integer;
ALTER TABLE "MomoPaySettelmentAfterDelivery" ALTER COLUMN "Amount" TYPE bigint, ALTER COLUMN "DeliveryAmount" TYPE bigint, ALTER COLUMN "CommissionAmount" TYPE bigint, ALTER COLUMN "LogisticFeesAmount" TYPE bigint;

CREATE TABLE IF NOT EXISTS "MomoPaySubMerchantData" (
    "MerchantId" text,
    "TerminalId" text,
    "DeliveryAmount" numeric NOT NULL DEFAULT 0,
    "Amount" numeric NOT NULL DEFAULT 0,
    "CommissionAmount" numeric NOT NULL DEFAULT 0,
    "LogisticFees" numeric NOT NULL DEFAULT 0
);
ALTER TABLE "MomoPaySubMerchantData" ADD COLUMN IF NOT EXISTS "MerchantId" text;
ALTER TABLE "MomoPaySubMerchantData" ADD COLUMN IF NOT EXISTS "TerminalId" text;
ALTER TABLE "MomoPaySubMerchantData" ADD COLUMN IF NOT EXISTS "DeliveryAmount" numeric NOT NULL DEFAULT 0;
ALTER TABLE "MomoPaySubMerchantData" ADD COLUMN IF NOT EXISTS "Amount" numeric NOT NULL DEFAULT 0;
ALTER TABLE "MomoPaySubMerchantData" ADD COLUMN IF NOT EXISTS "CommissionAmount" numeric NOT NULL DEFAULT 0;
ALTER TABLE "MomoPaySubMerchantData" ADD COLUMN IF NOT EXISTS "LogisticFees" numeric NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "MomoPayTransactionCommission" (
    "Id" bigserial PRIMARY KEY,
    "TransactionId" bigint NOT NULL DEFAULT 0,
    "CommissionAmount" numeric
);
ALTER TABLE "MomoPayTransactionCommission" ADD COLUMN IF NOT EXISTS "TransactionId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MomoPayTransactionCommission" ADD COLUMN IF NOT EXISTS "CommissionAmount" numeric;

CREATE TABLE IF NOT EXISTS "MomoPayTransferAfterDeliveryStatus" (
    "Id" bigserial PRIMARY KEY,
    "TransactionId" bigint NOT NULL DEFAULT 0,
    "MerchantRefId" bigint NOT NULL DEFAULT 0,
    "BankId" bigint NOT NULL DEFAULT 0,
    "CurrencyId" integer NOT NULL DEFAULT 0,
    "NetAmount" bigint NOT NULL DEFAULT 0,
    "RefundAmount" bigint NOT NULL DEFAULT 0,
    "RefundDeliveryAmount" bigint NOT NULL DEFAULT 0,
    "RefundedLogisticFees" bigint NOT NULL DEFAULT 0,
    "Status" integer NOT NULL DEFAULT 0,
    "IsSettled" boolean NOT NULL DEFAULT false,
    "HoldReason" integer,
    "HoldRequestRefId" uuid,
    "SettelmentDateTime" timestamp,
    "TransferDateTime" timestamp,
    "SettlementTransactionId" bigint,
    "CallBackRequestURL" text
);
ALTER TABLE "MomoPayTransferAfterDeliveryStatus" ADD COLUMN IF NOT EXISTS "TransactionId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MomoPayTransferAfterDeliveryStatus" ADD COLUMN IF NOT EXISTS "MerchantRefId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MomoPayTransferAfterDeliveryStatus" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MomoPayTransferAfterDeliveryStatus" ADD COLUMN IF NOT EXISTS "CurrencyId" integer NOT NULL DEFAULT 0;
ALTER TABLE "MomoPayTransferAfterDeliveryStatus" ADD COLUMN IF NOT EXISTS "NetAmount" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MomoPayTransferAfterDeliveryStatus" ADD COLUMN IF NOT EXISTS "RefundAmount" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MomoPayTransferAfterDeliveryStatus" ADD COLUMN IF NOT EXISTS "RefundDeliveryAmount" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MomoPayTransferAfterDeliveryStatus" ADD COLUMN IF NOT EXISTS "RefundedLogisticFees" bigint NOT NULL DEFAULT 0;
ALTER TABLE "MomoPayTransferAfterDeliveryStatus" ADD COLUMN IF NOT EXISTS "Status" integer NOT NULL DEFAULT 0;
ALTER TABLE "MomoPayTransferAfterDeliveryStatus" ADD COLUMN IF NOT EXISTS "IsSettled" boolean NOT NULL DEFAULT false;
ALTER TABLE "MomoPayTransferAfterDeliveryStatus" ADD COLUMN IF NOT EXISTS "HoldReason" integer;
ALTER TABLE "MomoPayTransferAfterDeliveryStatus" ADD COLUMN IF NOT EXISTS "HoldRequestRefId" uuid;
ALTER TABLE "MomoPayTransferAfterDeliveryStatus" ADD COLUMN IF NOT EXISTS "SettelmentDateTime" timestamp;
ALTER TABLE "MomoPayTransferAfterDeliveryStatus" ADD COLUMN IF NOT EXISTS "TransferDateTime" timestamp;
ALTER TABLE "MomoPayTransferAfterDeliveryStatus" ADD COLUMN IF NOT EXISTS "SettlementTransactionId" bigint;
ALTER TABLE "MomoPayTransferAfterDeliveryStatus" ADD COLUMN IF NOT EXISTS "CallBackRequestURL" text;

CREATE TABLE IF NOT EXISTS "NPSMerchantSettlementTransaction" (
    "MerchantRefId" integer,
    "AcquiringInstitutionIdentificationCode" text,
    "AcquiringInstitutionIdentificationCodePOS" text,
    "Amount" numeric,
    "AuthCode" text,
    "CaptureDate" text,
    "CardNo" text,
    "CategoryCodeID" text,
    "Date" timestamp,
    "EncryptedCardNo" text,
    "ExternalReceiptNo" text,
    "ExternalReceiptToken" text,
    "ReceiptToken" text,
    "Token3D" text,
    "TransactionMethodId" text,
    "TxnTypeId" integer NOT NULL DEFAULT 0,
    "ID" bigint NOT NULL DEFAULT 0
);
ALTER TABLE "NPSMerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer;
ALTER TABLE "NPSMerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "AcquiringInstitutionIdentificationCode" text;
ALTER TABLE "NPSMerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "AcquiringInstitutionIdentificationCodePOS" text;
ALTER TABLE "NPSMerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "Amount" numeric;
ALTER TABLE "NPSMerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "AuthCode" text;
ALTER TABLE "NPSMerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "CaptureDate" text;
ALTER TABLE "NPSMerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "CardNo" text;
ALTER TABLE "NPSMerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "CategoryCodeID" text;
ALTER TABLE "NPSMerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "Date" timestamp;
ALTER TABLE "NPSMerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "EncryptedCardNo" text;
ALTER TABLE "NPSMerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "ExternalReceiptNo" text;
ALTER TABLE "NPSMerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "ExternalReceiptToken" text;
ALTER TABLE "NPSMerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "ReceiptToken" text;
ALTER TABLE "NPSMerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "Token3D" text;
ALTER TABLE "NPSMerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "TransactionMethodId" text;
ALTER TABLE "NPSMerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "TxnTypeId" integer NOT NULL DEFAULT 0;
ALTER TABLE "NPSMerchantSettlementTransaction" ADD COLUMN IF NOT EXISTS "ID" bigint NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "NPSSettlement" (
    "Id" bigserial PRIMARY KEY,
    "BankId" bigint,
    "LastTransactionId" bigint NOT NULL DEFAULT 0,
    "SettlementDate" timestamp NOT NULL DEFAULT now()
);
ALTER TABLE "NPSSettlement" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "NPSSettlement" ADD COLUMN IF NOT EXISTS "LastTransactionId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "NPSSettlement" ADD COLUMN IF NOT EXISTS "SettlementDate" timestamp NOT NULL DEFAULT now();

CREATE TABLE IF NOT EXISTS "NPSTransactionDetails" (
    "Id" bigserial PRIMARY KEY,
    "CaptureDate" text,
    "EncryptedCardNo" text,
    "ExternalReceiptToken" text,
    "Token3D" text,
    "TransactionId" bigint NOT NULL DEFAULT 0
);
ALTER TABLE "NPSTransactionDetails" ADD COLUMN IF NOT EXISTS "CaptureDate" text;
ALTER TABLE "NPSTransactionDetails" ADD COLUMN IF NOT EXISTS "EncryptedCardNo" text;
ALTER TABLE "NPSTransactionDetails" ADD COLUMN IF NOT EXISTS "ExternalReceiptToken" text;
ALTER TABLE "NPSTransactionDetails" ADD COLUMN IF NOT EXISTS "Token3D" text;
ALTER TABLE "NPSTransactionDetails" ADD COLUMN IF NOT EXISTS "TransactionId" bigint NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "NotificationObject" (
    "BankName" text,
    "FullName" text,
    "MerchantId" numeric,
    "Password" text,
    "SystemName" text,
    "UserName" text,
    "UserRoleName" text,
    "AmountFormatted" text,
    "InvoicePaymentMethod" text,
    "IsArabic" boolean NOT NULL DEFAULT false,
    "MerchantName" text,
    "MerchantReference" text,
    "OrderId" text,
    "PaidDate" text,
    "PayerName" text,
    "PaymentRefNumber" text,
    "RelatedTxnTotalAmount" text,
    "TipFormatted" text,
    "TotalAmountFormatted" text,
    "TotalAmountWithoutAnotherTxnFormatted" text,
    "TransactionType" integer NOT NULL DEFAULT 0
);
ALTER TABLE "NotificationObject" ADD COLUMN IF NOT EXISTS "BankName" text;
ALTER TABLE "NotificationObject" ADD COLUMN IF NOT EXISTS "FullName" text;
ALTER TABLE "NotificationObject" ADD COLUMN IF NOT EXISTS "MerchantId" numeric;
ALTER TABLE "NotificationObject" ADD COLUMN IF NOT EXISTS "Password" text;
ALTER TABLE "NotificationObject" ADD COLUMN IF NOT EXISTS "SystemName" text;
ALTER TABLE "NotificationObject" ADD COLUMN IF NOT EXISTS "UserName" text;
ALTER TABLE "NotificationObject" ADD COLUMN IF NOT EXISTS "UserRoleName" text;
ALTER TABLE "NotificationObject" ADD COLUMN IF NOT EXISTS "AmountFormatted" text;
ALTER TABLE "NotificationObject" ADD COLUMN IF NOT EXISTS "InvoicePaymentMethod" text;
ALTER TABLE "NotificationObject" ADD COLUMN IF NOT EXISTS "IsArabic" boolean NOT NULL DEFAULT false;
ALTER TABLE "NotificationObject" ADD COLUMN IF NOT EXISTS "MerchantName" text;
ALTER TABLE "NotificationObject" ADD COLUMN IF NOT EXISTS "MerchantReference" text;
ALTER TABLE "NotificationObject" ADD COLUMN IF NOT EXISTS "OrderId" text;
ALTER TABLE "NotificationObject" ADD COLUMN IF NOT EXISTS "PaidDate" text;
ALTER TABLE "NotificationObject" ADD COLUMN IF NOT EXISTS "PayerName" text;
ALTER TABLE "NotificationObject" ADD COLUMN IF NOT EXISTS "PaymentRefNumber" text;
ALTER TABLE "NotificationObject" ADD COLUMN IF NOT EXISTS "RelatedTxnTotalAmount" text;
ALTER TABLE "NotificationObject" ADD COLUMN IF NOT EXISTS "TipFormatted" text;
ALTER TABLE "NotificationObject" ADD COLUMN IF NOT EXISTS "TotalAmountFormatted" text;
ALTER TABLE "NotificationObject" ADD COLUMN IF NOT EXISTS "TotalAmountWithoutAnotherTxnFormatted" text;
ALTER TABLE "NotificationObject" ADD COLUMN IF NOT EXISTS "TransactionType" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "OrderDocuments" (
    "Id" bigserial PRIMARY KEY,
    "DocumentFileName" text,
    "DocumentFilePath" text,
    "FileDescription" text,
    "OrderId" bigint NOT NULL DEFAULT 0
);
ALTER TABLE "OrderDocuments" ADD COLUMN IF NOT EXISTS "DocumentFileName" text;
ALTER TABLE "OrderDocuments" ADD COLUMN IF NOT EXISTS "DocumentFilePath" text;
ALTER TABLE "OrderDocuments" ADD COLUMN IF NOT EXISTS "FileDescription" text;
ALTER TABLE "OrderDocuments" ADD COLUMN IF NOT EXISTS "OrderId" bigint NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "Parameter" (
    "ParamtersUiTabId" integer,
    "DisplayOrder" integer,
    "IsTerminalSpecific" boolean,
    "Id" serial PRIMARY KEY,
    "IsMulti" boolean,
    "Label" text,
    "RefrenceId" integer NOT NULL DEFAULT 0,
    "Type" text,
    "Description" text,
    "Name" text,
    "ParamterId" integer
);
ALTER TABLE "Parameter" ADD COLUMN IF NOT EXISTS "ParamtersUiTabId" integer;
ALTER TABLE "Parameter" ADD COLUMN IF NOT EXISTS "DisplayOrder" integer;
ALTER TABLE "Parameter" ADD COLUMN IF NOT EXISTS "IsTerminalSpecific" boolean;
ALTER TABLE "Parameter" ADD COLUMN IF NOT EXISTS "IsMulti" boolean;
ALTER TABLE "Parameter" ADD COLUMN IF NOT EXISTS "Label" text;
ALTER TABLE "Parameter" ADD COLUMN IF NOT EXISTS "RefrenceId" integer NOT NULL DEFAULT 0;
ALTER TABLE "Parameter" ADD COLUMN IF NOT EXISTS "Type" text;
ALTER TABLE "Parameter" ADD COLUMN IF NOT EXISTS "Description" text;
ALTER TABLE "Parameter" ADD COLUMN IF NOT EXISTS "Name" text;
ALTER TABLE "Parameter" ADD COLUMN IF NOT EXISTS "ParamterId" integer;

CREATE TABLE IF NOT EXISTS "ParamterListValue" (
    "DisplayName" text,
    "Value" text,
    "ParameterId" integer,
    "Id" serial PRIMARY KEY,
    "Label" text
);
ALTER TABLE "ParamterListValue" ADD COLUMN IF NOT EXISTS "DisplayName" text;
ALTER TABLE "ParamterListValue" ADD COLUMN IF NOT EXISTS "Value" text;
ALTER TABLE "ParamterListValue" ADD COLUMN IF NOT EXISTS "ParameterId" integer;
ALTER TABLE "ParamterListValue" ADD COLUMN IF NOT EXISTS "Label" text;

CREATE TABLE IF NOT EXISTS "ParamtersUITab" (
    "DisplayOrder" integer,
    "TabName" text,
    "Id" serial PRIMARY KEY
);
ALTER TABLE "ParamtersUITab" ADD COLUMN IF NOT EXISTS "DisplayOrder" integer;
ALTER TABLE "ParamtersUITab" ADD COLUMN IF NOT EXISTS "TabName" text;

CREATE TABLE IF NOT EXISTS "PointDetail" (
    "Id" bigserial PRIMARY KEY,
    "CardTransactionId" bigint,
    "PointTransactionId" bigint NOT NULL DEFAULT 0,
    "TotalAmountByCard" bigint NOT NULL DEFAULT 0,
    "TotalAmountByPoint" bigint NOT NULL DEFAULT 0,
    "RedeemedTouchPoints" bigint
);
ALTER TABLE "PointDetail" ADD COLUMN IF NOT EXISTS "CardTransactionId" bigint;
ALTER TABLE "PointDetail" ADD COLUMN IF NOT EXISTS "PointTransactionId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "PointDetail" ADD COLUMN IF NOT EXISTS "TotalAmountByCard" bigint NOT NULL DEFAULT 0;
ALTER TABLE "PointDetail" ADD COLUMN IF NOT EXISTS "TotalAmountByPoint" bigint NOT NULL DEFAULT 0;
ALTER TABLE "PointDetail" ADD COLUMN IF NOT EXISTS "RedeemedTouchPoints" bigint;

CREATE TABLE IF NOT EXISTS "PushPaymentOrder" (
    "Id" bigserial PRIMARY KEY,
    "MerchantRefId" integer NOT NULL DEFAULT 0,
    "NodeId" integer NOT NULL DEFAULT 0,
    "Status" integer NOT NULL DEFAULT 0,
    "ExpiryDateTime" timestamp NOT NULL DEFAULT now(),
    "UpdateTime" timestamp,
    "TxnId" bigint
);
ALTER TABLE "PushPaymentOrder" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "PushPaymentOrder" ADD COLUMN IF NOT EXISTS "NodeId" integer NOT NULL DEFAULT 0;
ALTER TABLE "PushPaymentOrder" ADD COLUMN IF NOT EXISTS "Status" integer NOT NULL DEFAULT 0;
ALTER TABLE "PushPaymentOrder" ADD COLUMN IF NOT EXISTS "ExpiryDateTime" timestamp NOT NULL DEFAULT now();
ALTER TABLE "PushPaymentOrder" ADD COLUMN IF NOT EXISTS "UpdateTime" timestamp;
ALTER TABLE "PushPaymentOrder" ADD COLUMN IF NOT EXISTS "TxnId" bigint;
ALTER TABLE "PushPaymentOrder" ADD COLUMN IF NOT EXISTS "Amount" numeric NOT NULL DEFAULT 0;
ALTER TABLE "PushPaymentOrder" ADD COLUMN IF NOT EXISTS "CurrencyId" integer NOT NULL DEFAULT 0;
ALTER TABLE "PushPaymentOrder" ADD COLUMN IF NOT EXISTS "MerchantReference" text;
ALTER TABLE "PushPaymentOrder" ADD COLUMN IF NOT EXISTS "CreationTime" timestamp;

CREATE TABLE IF NOT EXISTS "OrderYallaCode" (
    "Id" bigserial PRIMARY KEY,
    "YallaCode" text NOT NULL UNIQUE,
    "OrderId" bigint NOT NULL UNIQUE,
    "MerchantRefId" integer NOT NULL DEFAULT 0,
    "TerminalNodeId" integer NOT NULL DEFAULT 0,
    "CreationTime" timestamp NOT NULL DEFAULT now()
);

CREATE TABLE IF NOT EXISTS "QROrder" (
    "AdditionalDataField" text,
    "Id" bigserial PRIMARY KEY,
    "MerchantReference" text,
    "MerchantRefId" integer,
    "OrderId" text,
    "OrderSource" integer NOT NULL DEFAULT 0,
    "PWMSTxnId" bigint,
    "TerminalNodeId" bigint,
    "TransactionId" bigint,
    "Validity" bigint,
    "BillNumber" text,
    "mVisaOrderId" bigint,
    "ReqTerminalNodeId" integer NOT NULL DEFAULT 0,
    "TransactionReference" text
);
ALTER TABLE "QROrder" ADD COLUMN IF NOT EXISTS "AdditionalDataField" text;
ALTER TABLE "QROrder" ADD COLUMN IF NOT EXISTS "MerchantReference" text;
ALTER TABLE "QROrder" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer;
ALTER TABLE "QROrder" ADD COLUMN IF NOT EXISTS "OrderId" text;
ALTER TABLE "QROrder" ADD COLUMN IF NOT EXISTS "OrderSource" integer NOT NULL DEFAULT 0;
ALTER TABLE "QROrder" ADD COLUMN IF NOT EXISTS "PWMSTxnId" bigint;
ALTER TABLE "QROrder" ADD COLUMN IF NOT EXISTS "TerminalNodeId" bigint;
ALTER TABLE "QROrder" ADD COLUMN IF NOT EXISTS "TransactionId" bigint;
ALTER TABLE "QROrder" ADD COLUMN IF NOT EXISTS "Validity" bigint;
ALTER TABLE "QROrder" ADD COLUMN IF NOT EXISTS "BillNumber" text;
ALTER TABLE "QROrder" ADD COLUMN IF NOT EXISTS "mVisaOrderId" bigint;
ALTER TABLE "QROrder" ADD COLUMN IF NOT EXISTS "ReqTerminalNodeId" integer NOT NULL DEFAULT 0;
ALTER TABLE "QROrder" ADD COLUMN IF NOT EXISTS "TransactionReference" text;

CREATE TABLE IF NOT EXISTS "QuestionsAnswerForSurvey" (
    "Id" bigserial PRIMARY KEY,
    "QuestionsForSurveyId" bigint NOT NULL DEFAULT 0,
    "QuestionAnswer" text,
    "QuestionAnswerAR" text
);
ALTER TABLE "QuestionsAnswerForSurvey" ADD COLUMN IF NOT EXISTS "QuestionsForSurveyId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "QuestionsAnswerForSurvey" ADD COLUMN IF NOT EXISTS "QuestionAnswer" text;
ALTER TABLE "QuestionsAnswerForSurvey" ADD COLUMN IF NOT EXISTS "QuestionAnswerAR" text;

CREATE TABLE IF NOT EXISTS "QuestionsForSurvey" (
    "Id" bigserial PRIMARY KEY,
    "QuestionTitle" text,
    "QuestionTitleAr" text,
    "QuestionType" integer NOT NULL DEFAULT 0,
    "TotalCount" integer NOT NULL DEFAULT 0
);
ALTER TABLE "QuestionsForSurvey" ADD COLUMN IF NOT EXISTS "QuestionTitle" text;
ALTER TABLE "QuestionsForSurvey" ADD COLUMN IF NOT EXISTS "QuestionTitleAr" text;
ALTER TABLE "QuestionsForSurvey" ADD COLUMN IF NOT EXISTS "QuestionType" integer NOT NULL DEFAULT 0;
ALTER TABLE "QuestionsForSurvey" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "RefundShadowBalance" (
    "Id" bigserial PRIMARY KEY,
    "TxnId" bigint NOT NULL DEFAULT 0,
    "RunningDR" numeric NOT NULL DEFAULT 0,
    "RunningDRCount" integer NOT NULL DEFAULT 0
);
ALTER TABLE "RefundShadowBalance" ADD COLUMN IF NOT EXISTS "TxnId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "RefundShadowBalance" ADD COLUMN IF NOT EXISTS "RunningDR" numeric NOT NULL DEFAULT 0;
ALTER TABLE "RefundShadowBalance" ADD COLUMN IF NOT EXISTS "RunningDRCount" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "RefundTransactionDetails" (
    "Id" bigserial PRIMARY KEY,
    "OriginalTxnId" bigint NOT NULL DEFAULT 0,
    "RefundReason" text,
    "RefundSource" integer NOT NULL DEFAULT 0,
    "RefundUserCreatorId" integer
);
ALTER TABLE "RefundTransactionDetails" ADD COLUMN IF NOT EXISTS "OriginalTxnId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "RefundTransactionDetails" ADD COLUMN IF NOT EXISTS "RefundReason" text;
ALTER TABLE "RefundTransactionDetails" ADD COLUMN IF NOT EXISTS "RefundSource" integer NOT NULL DEFAULT 0;
ALTER TABLE "RefundTransactionDetails" ADD COLUMN IF NOT EXISTS "RefundUserCreatorId" integer;

CREATE TABLE IF NOT EXISTS "SMSFees" (
    "TotalCount" integer NOT NULL DEFAULT 0,
    "TotalFee" numeric NOT NULL DEFAULT 0
);
ALTER TABLE "SMSFees" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "SMSFees" ADD COLUMN IF NOT EXISTS "TotalFee" numeric NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "SearchCommunicationLog" (
    "BatchId" bigint,
    "ExternalRequest" text,
    "ExternalRequestLogDateTime" text,
    "ExternalResponse" text,
    "ExternalResponseLogDateTime" text,
    "FileIndex" integer,
    "Id" bigserial PRIMARY KEY,
    "InsertionDate" timestamp,
    "InternalRequest" text,
    "InternalRequestLogDateTime" text,
    "InternalResponse" text,
    "InternalResponseLogDateTime" text,
    "MerchantId" integer,
    "MessageFormat" integer,
    "MessageType" integer,
    "PWMSId" integer,
    "ServiceName" text,
    "TerminalId" bigint,
    "TotalCount" integer NOT NULL DEFAULT 0,
    "TransactionLogId" bigint
);
ALTER TABLE "SearchCommunicationLog" ADD COLUMN IF NOT EXISTS "BatchId" bigint;
ALTER TABLE "SearchCommunicationLog" ADD COLUMN IF NOT EXISTS "ExternalRequest" text;
ALTER TABLE "SearchCommunicationLog" ADD COLUMN IF NOT EXISTS "ExternalRequestLogDateTime" text;
ALTER TABLE "SearchCommunicationLog" ADD COLUMN IF NOT EXISTS "ExternalResponse" text;
ALTER TABLE "SearchCommunicationLog" ADD COLUMN IF NOT EXISTS "ExternalResponseLogDateTime" text;
ALTER TABLE "SearchCommunicationLog" ADD COLUMN IF NOT EXISTS "FileIndex" integer;
ALTER TABLE "SearchCommunicationLog" ADD COLUMN IF NOT EXISTS "InsertionDate" timestamp;
ALTER TABLE "SearchCommunicationLog" ADD COLUMN IF NOT EXISTS "InternalRequest" text;
ALTER TABLE "SearchCommunicationLog" ADD COLUMN IF NOT EXISTS "InternalRequestLogDateTime" text;
ALTER TABLE "SearchCommunicationLog" ADD COLUMN IF NOT EXISTS "InternalResponse" text;
ALTER TABLE "SearchCommunicationLog" ADD COLUMN IF NOT EXISTS "InternalResponseLogDateTime" text;
ALTER TABLE "SearchCommunicationLog" ADD COLUMN IF NOT EXISTS "MerchantId" integer;
ALTER TABLE "SearchCommunicationLog" ADD COLUMN IF NOT EXISTS "MessageFormat" integer;
ALTER TABLE "SearchCommunicationLog" ADD COLUMN IF NOT EXISTS "MessageType" integer;
ALTER TABLE "SearchCommunicationLog" ADD COLUMN IF NOT EXISTS "PWMSId" integer;
ALTER TABLE "SearchCommunicationLog" ADD COLUMN IF NOT EXISTS "ServiceName" text;
ALTER TABLE "SearchCommunicationLog" ADD COLUMN IF NOT EXISTS "TerminalId" bigint;
ALTER TABLE "SearchCommunicationLog" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "SearchCommunicationLog" ADD COLUMN IF NOT EXISTS "TransactionLogId" bigint;

CREATE TABLE IF NOT EXISTS "SearchSystemLog" (
    "DateTime" timestamp,
    "EventData" text,
    "EventSubType" integer NOT NULL DEFAULT 0,
    "EventType" integer NOT NULL DEFAULT 0,
    "FileIndex" integer,
    "ID" bigint NOT NULL DEFAULT 0,
    "ParentEventLogId" bigint,
    "TotalCount" integer NOT NULL DEFAULT 0
);
ALTER TABLE "SearchSystemLog" ADD COLUMN IF NOT EXISTS "DateTime" timestamp;
ALTER TABLE "SearchSystemLog" ADD COLUMN IF NOT EXISTS "EventData" text;
ALTER TABLE "SearchSystemLog" ADD COLUMN IF NOT EXISTS "EventSubType" integer NOT NULL DEFAULT 0;
ALTER TABLE "SearchSystemLog" ADD COLUMN IF NOT EXISTS "EventType" integer NOT NULL DEFAULT 0;
ALTER TABLE "SearchSystemLog" ADD COLUMN IF NOT EXISTS "FileIndex" integer;
ALTER TABLE "SearchSystemLog" ADD COLUMN IF NOT EXISTS "ID" bigint NOT NULL DEFAULT 0;
ALTER TABLE "SearchSystemLog" ADD COLUMN IF NOT EXISTS "ParentEventLogId" bigint;
ALTER TABLE "SearchSystemLog" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "SendEmailLogs" (
    "Id" bigserial PRIMARY KEY,
    "Email" text,
    "RequestDateTime" timestamp NOT NULL DEFAULT now(),
    "TxnId" bigint NOT NULL DEFAULT 0
);
ALTER TABLE "SendEmailLogs" ADD COLUMN IF NOT EXISTS "Email" text;
ALTER TABLE "SendEmailLogs" ADD COLUMN IF NOT EXISTS "RequestDateTime" timestamp NOT NULL DEFAULT now();
ALTER TABLE "SendEmailLogs" ADD COLUMN IF NOT EXISTS "TxnId" bigint NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "Settlement" (
    "Id" bigserial PRIMARY KEY,
    "BatchId" integer NOT NULL DEFAULT 0,
    "Date" timestamp NOT NULL DEFAULT now(),
    "MerchantId" numeric NOT NULL DEFAULT 0,
    "MerchantRefId" integer NOT NULL DEFAULT 0,
    "RefundCount" integer NOT NULL DEFAULT 0,
    "RefundTotals" integer NOT NULL DEFAULT 0,
    "SalesCount" integer NOT NULL DEFAULT 0,
    "SaleTotals" integer NOT NULL DEFAULT 0,
    "TerminalId" numeric NOT NULL DEFAULT 0,
    "TerminalNodeId" integer NOT NULL DEFAULT 0
);
ALTER TABLE "Settlement" ADD COLUMN IF NOT EXISTS "BatchId" integer NOT NULL DEFAULT 0;
ALTER TABLE "Settlement" ADD COLUMN IF NOT EXISTS "Date" timestamp NOT NULL DEFAULT now();
ALTER TABLE "Settlement" ADD COLUMN IF NOT EXISTS "MerchantId" numeric NOT NULL DEFAULT 0;
ALTER TABLE "Settlement" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "Settlement" ADD COLUMN IF NOT EXISTS "RefundCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "Settlement" ADD COLUMN IF NOT EXISTS "RefundTotals" integer NOT NULL DEFAULT 0;
ALTER TABLE "Settlement" ADD COLUMN IF NOT EXISTS "SalesCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "Settlement" ADD COLUMN IF NOT EXISTS "SaleTotals" integer NOT NULL DEFAULT 0;
ALTER TABLE "Settlement" ADD COLUMN IF NOT EXISTS "TerminalId" numeric NOT NULL DEFAULT 0;
ALTER TABLE "Settlement" ADD COLUMN IF NOT EXISTS "TerminalNodeId" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "SettlementAudit" (
    "Id" bigserial PRIMARY KEY,
    "BankId" bigint,
    "CreateDateTime" timestamp NOT NULL DEFAULT now(),
    "MerchantRefId" bigint,
    "SettlementDate" timestamp,
    "SettlementFileType" integer NOT NULL DEFAULT 0
);
ALTER TABLE "SettlementAudit" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "SettlementAudit" ADD COLUMN IF NOT EXISTS "CreateDateTime" timestamp NOT NULL DEFAULT now();
ALTER TABLE "SettlementAudit" ADD COLUMN IF NOT EXISTS "MerchantRefId" bigint;
ALTER TABLE "SettlementAudit" ADD COLUMN IF NOT EXISTS "SettlementDate" timestamp;
ALTER TABLE "SettlementAudit" ADD COLUMN IF NOT EXISTS "SettlementFileType" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "SettlementTotals" (
    "RefundTotalAmount" bigint NOT NULL DEFAULT 0,
    "RefundTotalCount" integer NOT NULL DEFAULT 0,
    "SaleTotalAmount" bigint NOT NULL DEFAULT 0,
    "SaleTotalCount" integer NOT NULL DEFAULT 0
);
ALTER TABLE "SettlementTotals" ADD COLUMN IF NOT EXISTS "RefundTotalAmount" bigint NOT NULL DEFAULT 0;
ALTER TABLE "SettlementTotals" ADD COLUMN IF NOT EXISTS "RefundTotalCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "SettlementTotals" ADD COLUMN IF NOT EXISTS "SaleTotalAmount" bigint NOT NULL DEFAULT 0;
ALTER TABLE "SettlementTotals" ADD COLUMN IF NOT EXISTS "SaleTotalCount" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "ShadowBalance" (
    "Id" bigserial PRIMARY KEY,
    "MerchantRefId" integer NOT NULL DEFAULT 0,
    "BankId" bigint,
    "RunningCR" numeric NOT NULL DEFAULT 0,
    "RunningDR" numeric NOT NULL DEFAULT 0,
    "RunningCRCount" integer NOT NULL DEFAULT 0,
    "RunningDRCount" integer NOT NULL DEFAULT 0,
    "CurrentBalance" numeric,
    "AccType" integer NOT NULL DEFAULT 0,
    "BalanceLimit" numeric,
    "BookedBalance" numeric
);
ALTER TABLE "ShadowBalance" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "ShadowBalance" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "ShadowBalance" ADD COLUMN IF NOT EXISTS "RunningCR" numeric NOT NULL DEFAULT 0;
ALTER TABLE "ShadowBalance" ADD COLUMN IF NOT EXISTS "RunningDR" numeric NOT NULL DEFAULT 0;
ALTER TABLE "ShadowBalance" ADD COLUMN IF NOT EXISTS "RunningCRCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "ShadowBalance" ADD COLUMN IF NOT EXISTS "RunningDRCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "ShadowBalance" ADD COLUMN IF NOT EXISTS "CurrentBalance" numeric;
ALTER TABLE "ShadowBalance" ADD COLUMN IF NOT EXISTS "AccType" integer NOT NULL DEFAULT 0;
ALTER TABLE "ShadowBalance" ADD COLUMN IF NOT EXISTS "BalanceLimit" numeric;
ALTER TABLE "ShadowBalance" ADD COLUMN IF NOT EXISTS "BookedBalance" numeric;

CREATE TABLE IF NOT EXISTS "ShadowBalanceAudit" (
    "Id" bigserial PRIMARY KEY,
    "AuditMessage" text,
    "CreateDate" timestamp NOT NULL DEFAULT now(),
    "MerchantRefId" integer NOT NULL DEFAULT 0,
    "MethodId" integer NOT NULL DEFAULT 0,
    "OriginalTrxnId" bigint NOT NULL DEFAULT 0,
    "TransactionTypeId" integer NOT NULL DEFAULT 0
);
ALTER TABLE "ShadowBalanceAudit" ADD COLUMN IF NOT EXISTS "AuditMessage" text;
ALTER TABLE "ShadowBalanceAudit" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "ShadowBalanceAudit" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "ShadowBalanceAudit" ADD COLUMN IF NOT EXISTS "MethodId" integer NOT NULL DEFAULT 0;
ALTER TABLE "ShadowBalanceAudit" ADD COLUMN IF NOT EXISTS "OriginalTrxnId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "ShadowBalanceAudit" ADD COLUMN IF NOT EXISTS "TransactionTypeId" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "SmsLog" (
    "Id" bigserial PRIMARY KEY,
    "SMSAPIType" text,
    "MobileNumber" text,
    "Message" text,
    "Status" text,
    "BankId" bigint,
    "CreationDate" timestamp NOT NULL DEFAULT now()
);
ALTER TABLE "SmsLog" ADD COLUMN IF NOT EXISTS "SMSAPIType" text;
ALTER TABLE "SmsLog" ADD COLUMN IF NOT EXISTS "MobileNumber" text;
ALTER TABLE "SmsLog" ADD COLUMN IF NOT EXISTS "Message" text;
ALTER TABLE "SmsLog" ADD COLUMN IF NOT EXISTS "Status" text;
ALTER TABLE "SmsLog" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "SmsLog" ADD COLUMN IF NOT EXISTS "CreationDate" timestamp NOT NULL DEFAULT now();

CREATE TABLE IF NOT EXISTS "SmsLogReport" (
    "API" text,
    "BankName" text,
    "DateTime" timestamp,
    "SMS" text,
    "Status" text,
    "ToMobileNumber" text,
    "TotalCount" integer NOT NULL DEFAULT 0
);
ALTER TABLE "SmsLogReport" ADD COLUMN IF NOT EXISTS "API" text;
ALTER TABLE "SmsLogReport" ADD COLUMN IF NOT EXISTS "BankName" text;
ALTER TABLE "SmsLogReport" ADD COLUMN IF NOT EXISTS "DateTime" timestamp;
ALTER TABLE "SmsLogReport" ADD COLUMN IF NOT EXISTS "SMS" text;
ALTER TABLE "SmsLogReport" ADD COLUMN IF NOT EXISTS "Status" text;
ALTER TABLE "SmsLogReport" ADD COLUMN IF NOT EXISTS "ToMobileNumber" text;
ALTER TABLE "SmsLogReport" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "State" (
    "Name" text,
    "Id" bigserial PRIMARY KEY,
    "CountryId" bigint
);
ALTER TABLE "State" ADD COLUMN IF NOT EXISTS "Name" text;
ALTER TABLE "State" ADD COLUMN IF NOT EXISTS "CountryId" bigint;

CREATE TABLE IF NOT EXISTS "SubscriptionFees" (
    "ActivationFees" integer NOT NULL DEFAULT 0,
    "ActivationFeesCount" integer NOT NULL DEFAULT 0,
    "AggregatorFees" integer NOT NULL DEFAULT 0,
    "AggregatorFeesCount" integer NOT NULL DEFAULT 0,
    "BankCode" text,
    "BankName" text,
    "DigQRFees" integer NOT NULL DEFAULT 0,
    "DigQRFeesCount" integer NOT NULL DEFAULT 0,
    "ECommerceFees" integer NOT NULL DEFAULT 0,
    "ECommerceFeesCount" integer NOT NULL DEFAULT 0,
    "MaintenanceFees" integer NOT NULL DEFAULT 0,
    "MaintenanceFeesCount" integer NOT NULL DEFAULT 0,
    "MerchantAppFees" integer NOT NULL DEFAULT 0,
    "MerchantAppFeesCount" integer NOT NULL DEFAULT 0,
    "MiniPOSFees" integer NOT NULL DEFAULT 0,
    "MiniPOSFeesCount" integer NOT NULL DEFAULT 0,
    "MobileSDKFees" integer NOT NULL DEFAULT 0,
    "MobileSDKFeesCount" integer NOT NULL DEFAULT 0,
    "PaylinkFees" integer NOT NULL DEFAULT 0,
    "PaylinkFeesCount" integer NOT NULL DEFAULT 0,
    "SMSFees" integer NOT NULL DEFAULT 0,
    "SystemMaintenanceFee" integer NOT NULL DEFAULT 0
);
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "ActivationFees" integer NOT NULL DEFAULT 0;
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "ActivationFeesCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "AggregatorFees" integer NOT NULL DEFAULT 0;
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "AggregatorFeesCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "BankCode" text;
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "BankName" text;
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "DigQRFees" integer NOT NULL DEFAULT 0;
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "DigQRFeesCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "ECommerceFees" integer NOT NULL DEFAULT 0;
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "ECommerceFeesCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "MaintenanceFees" integer NOT NULL DEFAULT 0;
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "MaintenanceFeesCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "MerchantAppFees" integer NOT NULL DEFAULT 0;
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "MerchantAppFeesCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "MiniPOSFees" integer NOT NULL DEFAULT 0;
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "MiniPOSFeesCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "MobileSDKFees" integer NOT NULL DEFAULT 0;
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "MobileSDKFeesCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "PaylinkFees" integer NOT NULL DEFAULT 0;
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "PaylinkFeesCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "SMSFees" integer NOT NULL DEFAULT 0;
ALTER TABLE "SubscriptionFees" ADD COLUMN IF NOT EXISTS "SystemMaintenanceFee" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "Survey" (
    "Id" bigserial PRIMARY KEY,
    "Title" text,
    "IsActive" boolean NOT NULL DEFAULT false,
    "CreateDate" timestamp NOT NULL DEFAULT now(),
    "TotalCount" integer NOT NULL DEFAULT 0
);
ALTER TABLE "Survey" ADD COLUMN IF NOT EXISTS "Title" text;
ALTER TABLE "Survey" ADD COLUMN IF NOT EXISTS "IsActive" boolean NOT NULL DEFAULT false;
ALTER TABLE "Survey" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "Survey" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "SurveyQuestion" (
    "Id" bigserial PRIMARY KEY,
    "SurveyId" bigint NOT NULL DEFAULT 0,
    "QuestionId" integer NOT NULL DEFAULT 0,
    "QuestionOrder" integer NOT NULL DEFAULT 0
);
ALTER TABLE "SurveyQuestion" ADD COLUMN IF NOT EXISTS "SurveyId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "SurveyQuestion" ADD COLUMN IF NOT EXISTS "QuestionId" integer NOT NULL DEFAULT 0;
ALTER TABLE "SurveyQuestion" ADD COLUMN IF NOT EXISTS "QuestionOrder" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "SystemEventLog" (
    "Id" bigserial PRIMARY KEY,
    "Message" text,
    "EventType" text,
    "CreationDate" timestamp NOT NULL DEFAULT now()
);
ALTER TABLE "SystemEventLog" ADD COLUMN IF NOT EXISTS "Message" text;
ALTER TABLE "SystemEventLog" ADD COLUMN IF NOT EXISTS "EventType" text;
ALTER TABLE "SystemEventLog" ADD COLUMN IF NOT EXISTS "CreationDate" timestamp NOT NULL DEFAULT now();

CREATE TABLE IF NOT EXISTS "SystemPrefrence" (
    "Id" bigserial PRIMARY KEY,
    "BankId" bigint,
    "ActivityTransactionThreshold" integer NOT NULL DEFAULT 0,
    "ActivityIsCount" boolean NOT NULL DEFAULT false,
    "DateFrom" timestamp,
    "DateTo" timestamp
);
ALTER TABLE "SystemPrefrence" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "SystemPrefrence" ADD COLUMN IF NOT EXISTS "ActivityTransactionThreshold" integer NOT NULL DEFAULT 0;
ALTER TABLE "SystemPrefrence" ADD COLUMN IF NOT EXISTS "ActivityIsCount" boolean NOT NULL DEFAULT false;
ALTER TABLE "SystemPrefrence" ADD COLUMN IF NOT EXISTS "DateFrom" timestamp;
ALTER TABLE "SystemPrefrence" ADD COLUMN IF NOT EXISTS "DateTo" timestamp;

CREATE TABLE IF NOT EXISTS "TahweelScheme" (
    "CubeBankId" bigint,
    "Id" serial PRIMARY KEY,
    "TahweelBankId" text,
    "TahweelSchemeId" text
);
ALTER TABLE "TahweelScheme" ADD COLUMN IF NOT EXISTS "CubeBankId" bigint;
ALTER TABLE "TahweelScheme" ADD COLUMN IF NOT EXISTS "TahweelBankId" text;
ALTER TABLE "TahweelScheme" ADD COLUMN IF NOT EXISTS "TahweelSchemeId" text;

CREATE TABLE IF NOT EXISTS "Terminal" (
    "NodeId" serial PRIMARY KEY,
    "YallaPay" boolean NOT NULL DEFAULT false,
    "MerchantRefId" integer,
    "TerminalId" numeric NOT NULL DEFAULT 0,
    "Name" text,
    "TerminalTypeId" bigint,
    "IsMVisa" boolean NOT NULL DEFAULT false,
    "IsTahweel" boolean NOT NULL DEFAULT false,
    "Status" integer NOT NULL DEFAULT 0,
    "ConfigurationProfile_Id" integer,
    "IsUpdated" boolean NOT NULL DEFAULT false,
    "IsUpdateNow" boolean NOT NULL DEFAULT false,
    "mVisaAccountId" bigint,
    "SuspendTahweel" boolean NOT NULL DEFAULT false,
    "TerminalTemplateId" integer,
    "UpdateStartDate" timestamp,
    "UpdateTimeFrom" time,
    "UpdateTimeTo" time,
    "WalletAccountId" integer,
    "AcquirerTerminalId" text,
    "ApplicationVersionId" integer,
    "BankId" bigint,
    "BulkTerminalMasterId" bigint,
    "DeployDate" timestamp,
    "DigQRNodeId" bigint,
    "IsCard" boolean NOT NULL DEFAULT false,
    "IsDeleted" boolean NOT NULL DEFAULT false,
    "IsPayOnDelivery" boolean NOT NULL DEFAULT false,
    "SuspendmVisa" boolean NOT NULL DEFAULT false,
    "TerminalEmail" text,
    "WT_Domain" text,
    "WT_HostRefId" integer,
    "WT_PublicKey" text,
    "SID" text,
    "Token" text,
    "AllowRefund" boolean NOT NULL DEFAULT false,
    "IsDefaultTerminal" boolean NOT NULL DEFAULT false
);
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "YallaPay" boolean NOT NULL DEFAULT false;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "TerminalId" numeric NOT NULL DEFAULT 0;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "Name" text;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "TerminalTypeId" bigint;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "IsMVisa" boolean NOT NULL DEFAULT false;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "IsTahweel" boolean NOT NULL DEFAULT false;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "Status" integer NOT NULL DEFAULT 0;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "ConfigurationProfile_Id" integer;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "IsUpdated" boolean NOT NULL DEFAULT false;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "IsUpdateNow" boolean NOT NULL DEFAULT false;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "mVisaAccountId" bigint;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "SuspendTahweel" boolean NOT NULL DEFAULT false;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "TerminalTemplateId" integer;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "UpdateStartDate" timestamp;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "UpdateTimeFrom" time;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "UpdateTimeTo" time;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "WalletAccountId" integer;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "AcquirerTerminalId" text;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "ApplicationVersionId" integer;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "BulkTerminalMasterId" bigint;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "DeployDate" timestamp;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "DigQRNodeId" bigint;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "IsCard" boolean NOT NULL DEFAULT false;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "IsDeleted" boolean NOT NULL DEFAULT false;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "IsPayOnDelivery" boolean NOT NULL DEFAULT false;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "SuspendmVisa" boolean NOT NULL DEFAULT false;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "TerminalEmail" text;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "WT_Domain" text;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "WT_HostRefId" integer;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "WT_PublicKey" text;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "SID" text;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "Token" text;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "AllowRefund" boolean NOT NULL DEFAULT false;
ALTER TABLE "Terminal" ADD COLUMN IF NOT EXISTS "IsDefaultTerminal" boolean NOT NULL DEFAULT false;

CREATE TABLE IF NOT EXISTS "TerminalActivationAudit" (
    "Id" serial PRIMARY KEY,
    "NodeId" bigint NOT NULL DEFAULT 0,
    "IsActive" boolean NOT NULL DEFAULT false,
    "AuditDate" timestamp NOT NULL DEFAULT now()
);
ALTER TABLE "TerminalActivationAudit" ADD COLUMN IF NOT EXISTS "NodeId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "TerminalActivationAudit" ADD COLUMN IF NOT EXISTS "IsActive" boolean NOT NULL DEFAULT false;
ALTER TABLE "TerminalActivationAudit" ADD COLUMN IF NOT EXISTS "AuditDate" timestamp NOT NULL DEFAULT now();

CREATE TABLE IF NOT EXISTS "TerminalAssignedTemplate" (
    "Id" serial PRIMARY KEY,
    "TerminalNodeId" bigint NOT NULL DEFAULT 0,
    "TerminalTemplateId" integer NOT NULL DEFAULT 0
);
ALTER TABLE "TerminalAssignedTemplate" ADD COLUMN IF NOT EXISTS "TerminalNodeId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "TerminalAssignedTemplate" ADD COLUMN IF NOT EXISTS "TerminalTemplateId" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "TerminalFile" (
    "FileContent" bytea,
    "FileName" text,
    "ID" serial PRIMARY KEY,
    "TerminalFileCategoryId" integer
);
ALTER TABLE "TerminalFile" ADD COLUMN IF NOT EXISTS "FileContent" bytea;
ALTER TABLE "TerminalFile" ADD COLUMN IF NOT EXISTS "FileName" text;
ALTER TABLE "TerminalFile" ADD COLUMN IF NOT EXISTS "TerminalFileCategoryId" integer;

CREATE TABLE IF NOT EXISTS "TerminalMerchant" (
    "NodeId" bigint NOT NULL DEFAULT 0,
    "Id" bigserial PRIMARY KEY,
    "MerchantBranchId" bigint,
    "IsPrimary" boolean NOT NULL DEFAULT false,
    "MerchantRefId" integer NOT NULL DEFAULT 0
);
ALTER TABLE "TerminalMerchant" ADD COLUMN IF NOT EXISTS "NodeId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "TerminalMerchant" ADD COLUMN IF NOT EXISTS "MerchantBranchId" bigint;
ALTER TABLE "TerminalMerchant" ADD COLUMN IF NOT EXISTS "IsPrimary" boolean NOT NULL DEFAULT false;
ALTER TABLE "TerminalMerchant" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "TerminalMerchantBatch" (
    "Id" bigserial PRIMARY KEY,
    "MerchantRefId" bigint NOT NULL DEFAULT 0,
    "BatchId" numeric NOT NULL DEFAULT 0,
    "CloseDate" timestamp NOT NULL DEFAULT now(),
    "ClosedBy" text,
    "NodeId" integer NOT NULL DEFAULT 0,
    "OpenDate" timestamp NOT NULL DEFAULT now(),
    "Status" integer NOT NULL DEFAULT 0
);
ALTER TABLE "TerminalMerchantBatch" ADD COLUMN IF NOT EXISTS "MerchantRefId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "TerminalMerchantBatch" ADD COLUMN IF NOT EXISTS "BatchId" numeric NOT NULL DEFAULT 0;
ALTER TABLE "TerminalMerchantBatch" ADD COLUMN IF NOT EXISTS "CloseDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "TerminalMerchantBatch" ADD COLUMN IF NOT EXISTS "ClosedBy" text;
ALTER TABLE "TerminalMerchantBatch" ADD COLUMN IF NOT EXISTS "NodeId" integer NOT NULL DEFAULT 0;
ALTER TABLE "TerminalMerchantBatch" ADD COLUMN IF NOT EXISTS "OpenDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "TerminalMerchantBatch" ADD COLUMN IF NOT EXISTS "Status" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "TerminalModel" (
    "TerminalTypeId" integer NOT NULL DEFAULT 0,
    "Id" serial PRIMARY KEY,
    "ModelName" text
);
ALTER TABLE "TerminalModel" ADD COLUMN IF NOT EXISTS "TerminalTypeId" integer NOT NULL DEFAULT 0;
ALTER TABLE "TerminalModel" ADD COLUMN IF NOT EXISTS "ModelName" text;

CREATE TABLE IF NOT EXISTS "TerminalTemplate" (
    "BankId" bigint,
    "ConfigurationProfile_Id" integer NOT NULL DEFAULT 0,
    "Id" serial PRIMARY KEY,
    "IsDeleted" boolean NOT NULL DEFAULT false,
    "TemplateName" text,
    "TerminalType_Id" integer
);
ALTER TABLE "TerminalTemplate" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "TerminalTemplate" ADD COLUMN IF NOT EXISTS "ConfigurationProfile_Id" integer NOT NULL DEFAULT 0;
ALTER TABLE "TerminalTemplate" ADD COLUMN IF NOT EXISTS "IsDeleted" boolean NOT NULL DEFAULT false;
ALTER TABLE "TerminalTemplate" ADD COLUMN IF NOT EXISTS "TemplateName" text;
ALTER TABLE "TerminalTemplate" ADD COLUMN IF NOT EXISTS "TerminalType_Id" integer;

CREATE TABLE IF NOT EXISTS "TerminalType" (
    "Id" serial PRIMARY KEY,
    "TypeName" text,
    "InvetoryAllowed" boolean NOT NULL DEFAULT false,
    "TerminalTemplate_Id" integer
);
ALTER TABLE "TerminalType" ADD COLUMN IF NOT EXISTS "TypeName" text;
ALTER TABLE "TerminalType" ADD COLUMN IF NOT EXISTS "InvetoryAllowed" boolean NOT NULL DEFAULT false;
ALTER TABLE "TerminalType" ADD COLUMN IF NOT EXISTS "TerminalTemplate_Id" integer;

CREATE TABLE IF NOT EXISTS "ThreeDSTrxn" (
    "AccessCode" text,
    "Amount" numeric,
    "CardType" text,
    "Command" text,
    "Currency" integer NOT NULL DEFAULT 0,
    "Gateway" text,
    "GatewayType" text,
    "Is3ds2" text,
    "Lang" text,
    "MerchantAccount" text,
    "MerchantName" text,
    "MerchTxnRef" text,
    "OrderInfo" text,
    "PaymentServerURL" text,
    "ResponseURL" text,
    "ReturnURL" text,
    "SecureHash" text,
    "SecureHashType" text,
    "ThreeDSId" text,
    "ThreeDSXID" text,
    "Version" text
);
ALTER TABLE "ThreeDSTrxn" ADD COLUMN IF NOT EXISTS "AccessCode" text;
ALTER TABLE "ThreeDSTrxn" ADD COLUMN IF NOT EXISTS "Amount" numeric;
ALTER TABLE "ThreeDSTrxn" ADD COLUMN IF NOT EXISTS "CardType" text;
ALTER TABLE "ThreeDSTrxn" ADD COLUMN IF NOT EXISTS "Command" text;
ALTER TABLE "ThreeDSTrxn" ADD COLUMN IF NOT EXISTS "Currency" integer NOT NULL DEFAULT 0;
ALTER TABLE "ThreeDSTrxn" ADD COLUMN IF NOT EXISTS "Gateway" text;
ALTER TABLE "ThreeDSTrxn" ADD COLUMN IF NOT EXISTS "GatewayType" text;
ALTER TABLE "ThreeDSTrxn" ADD COLUMN IF NOT EXISTS "Is3ds2" text;
ALTER TABLE "ThreeDSTrxn" ADD COLUMN IF NOT EXISTS "Lang" text;
ALTER TABLE "ThreeDSTrxn" ADD COLUMN IF NOT EXISTS "MerchantAccount" text;
ALTER TABLE "ThreeDSTrxn" ADD COLUMN IF NOT EXISTS "MerchantName" text;
ALTER TABLE "ThreeDSTrxn" ADD COLUMN IF NOT EXISTS "MerchTxnRef" text;
ALTER TABLE "ThreeDSTrxn" ADD COLUMN IF NOT EXISTS "OrderInfo" text;
ALTER TABLE "ThreeDSTrxn" ADD COLUMN IF NOT EXISTS "PaymentServerURL" text;
ALTER TABLE "ThreeDSTrxn" ADD COLUMN IF NOT EXISTS "ResponseURL" text;
ALTER TABLE "ThreeDSTrxn" ADD COLUMN IF NOT EXISTS "ReturnURL" text;
ALTER TABLE "ThreeDSTrxn" ADD COLUMN IF NOT EXISTS "SecureHash" text;
ALTER TABLE "ThreeDSTrxn" ADD COLUMN IF NOT EXISTS "SecureHashType" text;
ALTER TABLE "ThreeDSTrxn" ADD COLUMN IF NOT EXISTS "ThreeDSId" text;
ALTER TABLE "ThreeDSTrxn" ADD COLUMN IF NOT EXISTS "ThreeDSXID" text;
ALTER TABLE "ThreeDSTrxn" ADD COLUMN IF NOT EXISTS "Version" text;

CREATE TABLE IF NOT EXISTS "TokenizationAccount" (
    "ApiKey" text,
    "Id" serial PRIMARY KEY,
    "OperatorId" text,
    "SecretKey" text,
    "TokenId" text,
    "TokenizationType" integer NOT NULL DEFAULT 0
);
ALTER TABLE "TokenizationAccount" ADD COLUMN IF NOT EXISTS "ApiKey" text;
ALTER TABLE "TokenizationAccount" ADD COLUMN IF NOT EXISTS "OperatorId" text;
ALTER TABLE "TokenizationAccount" ADD COLUMN IF NOT EXISTS "SecretKey" text;
ALTER TABLE "TokenizationAccount" ADD COLUMN IF NOT EXISTS "TokenId" text;
ALTER TABLE "TokenizationAccount" ADD COLUMN IF NOT EXISTS "TokenizationType" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "TouchPointAccount" (
    "Id" serial PRIMARY KEY,
    "SubMerchantId" text,
    "SubMerchantName" text
);
ALTER TABLE "TouchPointAccount" ADD COLUMN IF NOT EXISTS "SubMerchantId" text;
ALTER TABLE "TouchPointAccount" ADD COLUMN IF NOT EXISTS "SubMerchantName" text;

CREATE TABLE IF NOT EXISTS "Transaction" (
    "AggregatorId" bigint,
    "Amount" numeric,
    "AuthCode" text,
    "CurrencyId" smallint,
    "Date" timestamp,
    "Email" text,
    "ExternalReceiptNo" text,
    "ExtraInformation" text,
    "ID" bigserial PRIMARY KEY,
    "InvoiceNumber" text,
    "MerchantBranchId" bigint,
    "MerchantId" numeric,
    "MerchantRefId" integer,
    "Mobile" text,
    "OrderId" text,
    "OriginalTxnId" bigint,
    "ReceiptToken" text,
    "ResponseCode" integer,
    "STAN" text,
    "TerminalId" numeric NOT NULL DEFAULT 0,
    "TerminalNodeId" integer,
    "TxnTypeId" integer NOT NULL DEFAULT 0,
    "URN" text,
    "IsRefund" boolean NOT NULL DEFAULT false,
    "CardHolderName" text,
    "IsRefunded" boolean NOT NULL DEFAULT false,
    "Reported" integer NOT NULL DEFAULT 0,
    "TahweelSchemeName" text,
    "AcquirerId" integer,
    "ApplicationId" text,
    "ApplicationLabel" text,
    "ApplicationName" text,
    "BatchNo" integer NOT NULL DEFAULT 0,
    "CardNo" text,
    "DCCTxnId" bigint NOT NULL DEFAULT 0,
    "FeeAmount" integer,
    "HostRefId" integer,
    "InstallCampaign" text,
    "InvoiceReference1" text,
    "InvoiceReference2" text,
    "InvoiceReference3" text,
    "IsOfflinePinValid" boolean,
    "IsOnlinePinValid" boolean,
    "Lat" double precision NOT NULL DEFAULT 0,
    "Lng" double precision NOT NULL DEFAULT 0,
    "MerchantName" text,
    "PosConditionCode" text,
    "RRN" numeric,
    "TipAmount" numeric,
    "TotalAmountRefunded" numeric NOT NULL DEFAULT 0,
    "TransactionMethodId" integer NOT NULL DEFAULT 0,
    "SettlementId" bigint,
    "IsCaptured" boolean NOT NULL DEFAULT false,
    "TerminalTypeId" text
);
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "AggregatorId" bigint;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "Amount" numeric;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "AuthCode" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "CurrencyId" smallint;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "Date" timestamp;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "Email" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "ExternalReceiptNo" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "ExtraInformation" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "InvoiceNumber" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "MerchantBranchId" bigint;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "MerchantId" numeric;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "Mobile" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "OrderId" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "OriginalTxnId" bigint;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "ReceiptToken" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "ResponseCode" integer;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "STAN" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "TerminalId" numeric NOT NULL DEFAULT 0;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "TerminalNodeId" integer;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "TxnTypeId" integer NOT NULL DEFAULT 0;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "URN" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "IsRefund" boolean NOT NULL DEFAULT false;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "CardHolderName" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "IsRefunded" boolean NOT NULL DEFAULT false;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "Reported" integer NOT NULL DEFAULT 0;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "TahweelSchemeName" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "AcquirerId" integer;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "ApplicationId" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "ApplicationLabel" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "ApplicationName" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "BatchNo" integer NOT NULL DEFAULT 0;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "CardNo" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "DCCTxnId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "FeeAmount" integer;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "HostRefId" integer;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "InstallCampaign" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "InvoiceReference1" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "InvoiceReference2" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "InvoiceReference3" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "IsOfflinePinValid" boolean;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "IsOnlinePinValid" boolean;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "Lat" double precision NOT NULL DEFAULT 0;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "Lng" double precision NOT NULL DEFAULT 0;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "MerchantName" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "PosConditionCode" text;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "RRN" numeric;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "TipAmount" numeric;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "TotalAmountRefunded" numeric NOT NULL DEFAULT 0;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "TransactionMethodId" integer NOT NULL DEFAULT 0;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "SettlementId" bigint;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "IsCaptured" boolean NOT NULL DEFAULT false;
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "TerminalTypeId" text;
-- the card holder's signature that the terminal sends (the Cube service's UpdateSignature), shown on the receipt
ALTER TABLE "Transaction" ADD COLUMN IF NOT EXISTS "Signature" bytea;

CREATE TABLE IF NOT EXISTS "TransactionDetails" (
    "Id" bigserial PRIMARY KEY,
    "DeviceFingerprint" text,
    "InstallmentMonths" integer,
    "IPAddress" text,
    "TransactionId" bigint NOT NULL DEFAULT 0,
    "TxnSource" text
);
ALTER TABLE "TransactionDetails" ADD COLUMN IF NOT EXISTS "DeviceFingerprint" text;
ALTER TABLE "TransactionDetails" ADD COLUMN IF NOT EXISTS "InstallmentMonths" integer;
ALTER TABLE "TransactionDetails" ADD COLUMN IF NOT EXISTS "IPAddress" text;
ALTER TABLE "TransactionDetails" ADD COLUMN IF NOT EXISTS "TransactionId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "TransactionDetails" ADD COLUMN IF NOT EXISTS "TxnSource" text;

CREATE TABLE IF NOT EXISTS "TransactionFee" (
    "Id" bigserial PRIMARY KEY,
    "Amount" numeric NOT NULL DEFAULT 0,
    "Date" timestamp NOT NULL DEFAULT now(),
    "FeeType" integer NOT NULL DEFAULT 0,
    "TransactionId" bigint NOT NULL DEFAULT 0
);
ALTER TABLE "TransactionFee" ADD COLUMN IF NOT EXISTS "Amount" numeric NOT NULL DEFAULT 0;
ALTER TABLE "TransactionFee" ADD COLUMN IF NOT EXISTS "Date" timestamp NOT NULL DEFAULT now();
ALTER TABLE "TransactionFee" ADD COLUMN IF NOT EXISTS "FeeType" integer NOT NULL DEFAULT 0;
ALTER TABLE "TransactionFee" ADD COLUMN IF NOT EXISTS "TransactionId" bigint NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "TransactionFraudReport" (
    "AcquirerFees" text,
    "AcquirerID" text,
    "AuthResponseCode" text,
    "ConsumerAmount" text,
    "Currency" text,
    "MDRValue" text,
    "MerchantId" text,
    "NetworkReferenceNumber" text,
    "NPSEncryptedCardNo" text,
    "OriginalTransactionID" bigint,
    "PAN" text,
    "SystemTransactionID" text,
    "TerminalID" text,
    "TerminalType" integer NOT NULL DEFAULT 0,
    "TipsorConvFees" text,
    "TransactionAmount" text,
    "TransactionDate" timestamp,
    "TransactionNetAmount" text,
    "TransactionType" integer NOT NULL DEFAULT 0
);
ALTER TABLE "TransactionFraudReport" ADD COLUMN IF NOT EXISTS "AcquirerFees" text;
ALTER TABLE "TransactionFraudReport" ADD COLUMN IF NOT EXISTS "AcquirerID" text;
ALTER TABLE "TransactionFraudReport" ADD COLUMN IF NOT EXISTS "AuthResponseCode" text;
ALTER TABLE "TransactionFraudReport" ADD COLUMN IF NOT EXISTS "ConsumerAmount" text;
ALTER TABLE "TransactionFraudReport" ADD COLUMN IF NOT EXISTS "Currency" text;
ALTER TABLE "TransactionFraudReport" ADD COLUMN IF NOT EXISTS "MDRValue" text;
ALTER TABLE "TransactionFraudReport" ADD COLUMN IF NOT EXISTS "MerchantId" text;
ALTER TABLE "TransactionFraudReport" ADD COLUMN IF NOT EXISTS "NetworkReferenceNumber" text;
ALTER TABLE "TransactionFraudReport" ADD COLUMN IF NOT EXISTS "NPSEncryptedCardNo" text;
ALTER TABLE "TransactionFraudReport" ADD COLUMN IF NOT EXISTS "OriginalTransactionID" bigint;
ALTER TABLE "TransactionFraudReport" ADD COLUMN IF NOT EXISTS "PAN" text;
ALTER TABLE "TransactionFraudReport" ADD COLUMN IF NOT EXISTS "SystemTransactionID" text;
ALTER TABLE "TransactionFraudReport" ADD COLUMN IF NOT EXISTS "TerminalID" text;
ALTER TABLE "TransactionFraudReport" ADD COLUMN IF NOT EXISTS "TerminalType" integer NOT NULL DEFAULT 0;
ALTER TABLE "TransactionFraudReport" ADD COLUMN IF NOT EXISTS "TipsorConvFees" text;
ALTER TABLE "TransactionFraudReport" ADD COLUMN IF NOT EXISTS "TransactionAmount" text;
ALTER TABLE "TransactionFraudReport" ADD COLUMN IF NOT EXISTS "TransactionDate" timestamp;
ALTER TABLE "TransactionFraudReport" ADD COLUMN IF NOT EXISTS "TransactionNetAmount" text;
ALTER TABLE "TransactionFraudReport" ADD COLUMN IF NOT EXISTS "TransactionType" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "TransactionLimit" (
    "Id" serial PRIMARY KEY,
    "MaxTxnLimit" numeric,
    "MinTxnAmount" numeric,
    "DailyLimitAmount" numeric,
    "MaxTxnCountDay" integer,
    "MonthlyLimitAmount" numeric
);
ALTER TABLE "TransactionLimit" ADD COLUMN IF NOT EXISTS "MaxTxnLimit" numeric;
ALTER TABLE "TransactionLimit" ADD COLUMN IF NOT EXISTS "MinTxnAmount" numeric;
ALTER TABLE "TransactionLimit" ADD COLUMN IF NOT EXISTS "DailyLimitAmount" numeric;
ALTER TABLE "TransactionLimit" ADD COLUMN IF NOT EXISTS "MaxTxnCountDay" integer;
ALTER TABLE "TransactionLimit" ADD COLUMN IF NOT EXISTS "MonthlyLimitAmount" numeric;

CREATE TABLE IF NOT EXISTS "TransactionMDR" (
    "Id" bigserial PRIMARY KEY,
    "AcqFees" numeric,
    "AmountFrom" numeric,
    "AmountTo" numeric,
    "BinFrom" text,
    "BinTo" text,
    "CalculatedValue" numeric,
    "DateFrom" timestamp,
    "DateTo" timestamp,
    "MaxMDRLimits" numeric,
    "MDRCalculationMethod" text,
    "MDRFlat" numeric,
    "MDRValue" numeric,
    "MinMDRLimits" numeric,
    "TahweelScheme" integer,
    "TransactionId" bigint NOT NULL DEFAULT 0
);
ALTER TABLE "TransactionMDR" ADD COLUMN IF NOT EXISTS "AcqFees" numeric;
ALTER TABLE "TransactionMDR" ADD COLUMN IF NOT EXISTS "AmountFrom" numeric;
ALTER TABLE "TransactionMDR" ADD COLUMN IF NOT EXISTS "AmountTo" numeric;
ALTER TABLE "TransactionMDR" ADD COLUMN IF NOT EXISTS "BinFrom" text;
ALTER TABLE "TransactionMDR" ADD COLUMN IF NOT EXISTS "BinTo" text;
ALTER TABLE "TransactionMDR" ADD COLUMN IF NOT EXISTS "CalculatedValue" numeric;
ALTER TABLE "TransactionMDR" ADD COLUMN IF NOT EXISTS "DateFrom" timestamp;
ALTER TABLE "TransactionMDR" ADD COLUMN IF NOT EXISTS "DateTo" timestamp;
ALTER TABLE "TransactionMDR" ADD COLUMN IF NOT EXISTS "MaxMDRLimits" numeric;
ALTER TABLE "TransactionMDR" ADD COLUMN IF NOT EXISTS "MDRCalculationMethod" text;
ALTER TABLE "TransactionMDR" ADD COLUMN IF NOT EXISTS "MDRFlat" numeric;
ALTER TABLE "TransactionMDR" ADD COLUMN IF NOT EXISTS "MDRValue" numeric;
ALTER TABLE "TransactionMDR" ADD COLUMN IF NOT EXISTS "MinMDRLimits" numeric;
ALTER TABLE "TransactionMDR" ADD COLUMN IF NOT EXISTS "TahweelScheme" integer;
ALTER TABLE "TransactionMDR" ADD COLUMN IF NOT EXISTS "TransactionId" bigint NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "TransactionMethod" (
    "Id" bigserial PRIMARY KEY,
    "Describtion" text
);
ALTER TABLE "TransactionMethod" ADD COLUMN IF NOT EXISTS "Describtion" text;

CREATE TABLE IF NOT EXISTS "TransactionMissingAtAMS" (
    "TransactionID" bigint NOT NULL DEFAULT 0,
    "TransactionTypeId" integer NOT NULL DEFAULT 0,
    "MerchantRefID" integer NOT NULL DEFAULT 0,
    "AggregatorId" integer,
    "BankId" bigint,
    "TipAmount" numeric,
    "FeeAmount" numeric,
    "AmountTrxn" numeric NOT NULL DEFAULT 0,
    "CreateDate" timestamp
);
ALTER TABLE "TransactionMissingAtAMS" ADD COLUMN IF NOT EXISTS "TransactionID" bigint NOT NULL DEFAULT 0;
ALTER TABLE "TransactionMissingAtAMS" ADD COLUMN IF NOT EXISTS "TransactionTypeId" integer NOT NULL DEFAULT 0;
ALTER TABLE "TransactionMissingAtAMS" ADD COLUMN IF NOT EXISTS "MerchantRefID" integer NOT NULL DEFAULT 0;
ALTER TABLE "TransactionMissingAtAMS" ADD COLUMN IF NOT EXISTS "AggregatorId" integer;
ALTER TABLE "TransactionMissingAtAMS" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "TransactionMissingAtAMS" ADD COLUMN IF NOT EXISTS "TipAmount" numeric;
ALTER TABLE "TransactionMissingAtAMS" ADD COLUMN IF NOT EXISTS "FeeAmount" numeric;
ALTER TABLE "TransactionMissingAtAMS" ADD COLUMN IF NOT EXISTS "AmountTrxn" numeric NOT NULL DEFAULT 0;
ALTER TABLE "TransactionMissingAtAMS" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp;

CREATE TABLE IF NOT EXISTS "TransactionResponse" (
    "Id" serial PRIMARY KEY,
    "ActionCode" text,
    "Description" text,
    "Code" integer
);
ALTER TABLE "TransactionResponse" ADD COLUMN IF NOT EXISTS "ActionCode" text;
ALTER TABLE "TransactionResponse" ADD COLUMN IF NOT EXISTS "Description" text;
ALTER TABLE "TransactionResponse" ADD COLUMN IF NOT EXISTS "Code" integer;

CREATE TABLE IF NOT EXISTS "TransactionRoute" (
    "Id" bigserial PRIMARY KEY,
    "BankId" bigint NOT NULL DEFAULT 0,
    "Bin" text,
    "HostRefId" integer NOT NULL DEFAULT 0,
    "HostId" integer
);
ALTER TABLE "TransactionRoute" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "TransactionRoute" ADD COLUMN IF NOT EXISTS "Bin" text;
ALTER TABLE "TransactionRoute" ADD COLUMN IF NOT EXISTS "HostRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "TransactionRoute" ADD COLUMN IF NOT EXISTS "HostId" integer;

CREATE TABLE IF NOT EXISTS "TransactionTypes" (
    "IsRefund" boolean NOT NULL DEFAULT false,
    "TransactionTypeId" integer NOT NULL DEFAULT 0,
    "DisplayName" text,
    "DTFTxnActionCode" integer,
    "MessageTypeID" text,
    "ProcessingCode" text,
    "TransactionChannel" integer NOT NULL DEFAULT 0,
    "DisplayForReport" boolean NOT NULL DEFAULT false,
    "IsOffline" boolean
);
ALTER TABLE "TransactionTypes" ADD COLUMN IF NOT EXISTS "IsRefund" boolean NOT NULL DEFAULT false;
ALTER TABLE "TransactionTypes" ADD COLUMN IF NOT EXISTS "TransactionTypeId" integer NOT NULL DEFAULT 0;
ALTER TABLE "TransactionTypes" ADD COLUMN IF NOT EXISTS "DisplayName" text;
ALTER TABLE "TransactionTypes" ADD COLUMN IF NOT EXISTS "DTFTxnActionCode" integer;
ALTER TABLE "TransactionTypes" ADD COLUMN IF NOT EXISTS "MessageTypeID" text;
ALTER TABLE "TransactionTypes" ADD COLUMN IF NOT EXISTS "ProcessingCode" text;
ALTER TABLE "TransactionTypes" ADD COLUMN IF NOT EXISTS "TransactionChannel" integer NOT NULL DEFAULT 0;
ALTER TABLE "TransactionTypes" ADD COLUMN IF NOT EXISTS "DisplayForReport" boolean NOT NULL DEFAULT false;
ALTER TABLE "TransactionTypes" ADD COLUMN IF NOT EXISTS "IsOffline" boolean;

CREATE TABLE IF NOT EXISTS "TransactionWithToken" (
    "Amount" numeric,
    "AuthCode" text,
    "CurrencyId" smallint,
    "Date" timestamp,
    "ExternalReceiptNo" text,
    "PosConditionCode" text,
    "ResponseCode" integer,
    "STAN" text,
    "Token" text,
    "TransactionMethodId" integer NOT NULL DEFAULT 0,
    "TxnTypeId" integer NOT NULL DEFAULT 0
);
ALTER TABLE "TransactionWithToken" ADD COLUMN IF NOT EXISTS "Amount" numeric;
ALTER TABLE "TransactionWithToken" ADD COLUMN IF NOT EXISTS "AuthCode" text;
ALTER TABLE "TransactionWithToken" ADD COLUMN IF NOT EXISTS "CurrencyId" smallint;
ALTER TABLE "TransactionWithToken" ADD COLUMN IF NOT EXISTS "Date" timestamp;
ALTER TABLE "TransactionWithToken" ADD COLUMN IF NOT EXISTS "ExternalReceiptNo" text;
ALTER TABLE "TransactionWithToken" ADD COLUMN IF NOT EXISTS "PosConditionCode" text;
ALTER TABLE "TransactionWithToken" ADD COLUMN IF NOT EXISTS "ResponseCode" integer;
ALTER TABLE "TransactionWithToken" ADD COLUMN IF NOT EXISTS "STAN" text;
ALTER TABLE "TransactionWithToken" ADD COLUMN IF NOT EXISTS "Token" text;
ALTER TABLE "TransactionWithToken" ADD COLUMN IF NOT EXISTS "TransactionMethodId" integer NOT NULL DEFAULT 0;
ALTER TABLE "TransactionWithToken" ADD COLUMN IF NOT EXISTS "TxnTypeId" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "TransactionsToken" (
    "Id" bigserial PRIMARY KEY,
    "CreateDate" timestamp NOT NULL DEFAULT now(),
    "OriginalTrxnId" bigint NOT NULL DEFAULT 0,
    "Token" text
);
ALTER TABLE "TransactionsToken" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "TransactionsToken" ADD COLUMN IF NOT EXISTS "OriginalTrxnId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "TransactionsToken" ADD COLUMN IF NOT EXISTS "Token" text;

CREATE TABLE IF NOT EXISTS "TransctionTotalAmount" (
    "CurrencyDescribtion" text,
    "MessageTypeID" integer NOT NULL DEFAULT 0,
    "TotalAmount" numeric,
    "TotalFee" numeric NOT NULL DEFAULT 0,
    "TransactionCount" integer NOT NULL DEFAULT 0,
    "TransactionTypeID" integer NOT NULL DEFAULT 0
);
ALTER TABLE "TransctionTotalAmount" ADD COLUMN IF NOT EXISTS "CurrencyDescribtion" text;
ALTER TABLE "TransctionTotalAmount" ADD COLUMN IF NOT EXISTS "MessageTypeID" integer NOT NULL DEFAULT 0;
ALTER TABLE "TransctionTotalAmount" ADD COLUMN IF NOT EXISTS "TotalAmount" numeric;
ALTER TABLE "TransctionTotalAmount" ADD COLUMN IF NOT EXISTS "TotalFee" numeric NOT NULL DEFAULT 0;
ALTER TABLE "TransctionTotalAmount" ADD COLUMN IF NOT EXISTS "TransactionCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "TransctionTotalAmount" ADD COLUMN IF NOT EXISTS "TransactionTypeID" integer NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "UPGAccountData" (
    "Id" bigserial PRIMARY KEY,
    "DigitalQRTerminalId" bigint,
    "IsDigitalQR" boolean NOT NULL DEFAULT false,
    "IsMeezaDigitalEnabled" boolean NOT NULL DEFAULT false,
    "IsmVisaEnabled" boolean NOT NULL DEFAULT false,
    "SecretKey" text,
    "SecureKeyForUPG" text,
    "UPGMerchantId" numeric NOT NULL DEFAULT 0,
    "WebTerminalId" bigint,
    "MerchantIdTahweel" text
);
ALTER TABLE "UPGAccountData" ADD COLUMN IF NOT EXISTS "DigitalQRTerminalId" bigint;
ALTER TABLE "UPGAccountData" ADD COLUMN IF NOT EXISTS "IsDigitalQR" boolean NOT NULL DEFAULT false;
ALTER TABLE "UPGAccountData" ADD COLUMN IF NOT EXISTS "IsMeezaDigitalEnabled" boolean NOT NULL DEFAULT false;
ALTER TABLE "UPGAccountData" ADD COLUMN IF NOT EXISTS "IsmVisaEnabled" boolean NOT NULL DEFAULT false;
ALTER TABLE "UPGAccountData" ADD COLUMN IF NOT EXISTS "SecretKey" text;
ALTER TABLE "UPGAccountData" ADD COLUMN IF NOT EXISTS "SecureKeyForUPG" text;
ALTER TABLE "UPGAccountData" ADD COLUMN IF NOT EXISTS "UPGMerchantId" numeric NOT NULL DEFAULT 0;
ALTER TABLE "UPGAccountData" ADD COLUMN IF NOT EXISTS "WebTerminalId" bigint;
ALTER TABLE "UPGAccountData" ADD COLUMN IF NOT EXISTS "MerchantIdTahweel" text;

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
ALTER TABLE "UpdateShadowBalance" ADD COLUMN IF NOT EXISTS "CurrentRunningCRCount" text;
ALTER TABLE "UpdateShadowBalance" ADD COLUMN IF NOT EXISTS "TransactionLimitStatus" integer NOT NULL DEFAULT 0;
ALTER TABLE "UpdateShadowBalance" ADD COLUMN IF NOT EXISTS "TrxnStatus" boolean NOT NULL DEFAULT false;
ALTER TABLE "UpdateShadowBalance" ADD COLUMN IF NOT EXISTS "NewRunningCRCount" text;
ALTER TABLE "UpdateShadowBalance" ADD COLUMN IF NOT EXISTS "CurrentBalance" numeric NOT NULL DEFAULT 0;
ALTER TABLE "UpdateShadowBalance" ADD COLUMN IF NOT EXISTS "CurrentRunningCR" numeric NOT NULL DEFAULT 0;
ALTER TABLE "UpdateShadowBalance" ADD COLUMN IF NOT EXISTS "CurrentRunningDR" numeric NOT NULL DEFAULT 0;
ALTER TABLE "UpdateShadowBalance" ADD COLUMN IF NOT EXISTS "NewRunningCR" numeric NOT NULL DEFAULT 0;
ALTER TABLE "UpdateShadowBalance" ADD COLUMN IF NOT EXISTS "NewRunningDR" numeric NOT NULL DEFAULT 0;
ALTER TABLE "UpdateShadowBalance" ADD COLUMN IF NOT EXISTS "OldBalance" numeric NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "UserNotification" (
    "Id" bigserial PRIMARY KEY,
    "Date" timestamp NOT NULL DEFAULT now(),
    "From" text,
    "FromName" text,
    "ISOQR" text,
    "IsPaid" boolean NOT NULL DEFAULT false,
    "MerchantRefId" integer NOT NULL DEFAULT 0,
    "Message" text,
    "MessageAr" text,
    "PWMSTransId" bigint NOT NULL DEFAULT 0,
    "To" text,
    "ToName" text,
    "TransId" bigint
);
ALTER TABLE "UserNotification" ADD COLUMN IF NOT EXISTS "Date" timestamp NOT NULL DEFAULT now();
ALTER TABLE "UserNotification" ADD COLUMN IF NOT EXISTS "From" text;
ALTER TABLE "UserNotification" ADD COLUMN IF NOT EXISTS "FromName" text;
ALTER TABLE "UserNotification" ADD COLUMN IF NOT EXISTS "ISOQR" text;
ALTER TABLE "UserNotification" ADD COLUMN IF NOT EXISTS "IsPaid" boolean NOT NULL DEFAULT false;
ALTER TABLE "UserNotification" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "UserNotification" ADD COLUMN IF NOT EXISTS "Message" text;
ALTER TABLE "UserNotification" ADD COLUMN IF NOT EXISTS "MessageAr" text;
ALTER TABLE "UserNotification" ADD COLUMN IF NOT EXISTS "PWMSTransId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "UserNotification" ADD COLUMN IF NOT EXISTS "To" text;
ALTER TABLE "UserNotification" ADD COLUMN IF NOT EXISTS "ToName" text;
ALTER TABLE "UserNotification" ADD COLUMN IF NOT EXISTS "TransId" bigint;
-- the merchant app marked the notification seen (the pay-link service's ChangeNotificationSeen)
ALTER TABLE "UserNotification" ADD COLUMN IF NOT EXISTS "IsSeen" boolean NOT NULL DEFAULT false;

CREATE TABLE IF NOT EXISTS "UserPasswordHistory" (
    "Id" bigserial PRIMARY KEY,
    "ChangeDate" timestamp NOT NULL DEFAULT now(),
    "UserId" integer NOT NULL DEFAULT 0,
    "UserPassword" text
);
ALTER TABLE "UserPasswordHistory" ADD COLUMN IF NOT EXISTS "ChangeDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "UserPasswordHistory" ADD COLUMN IF NOT EXISTS "UserId" integer NOT NULL DEFAULT 0;
ALTER TABLE "UserPasswordHistory" ADD COLUMN IF NOT EXISTS "UserPassword" text;

CREATE TABLE IF NOT EXISTS "UserProfile" (
    "TotalCount" integer NOT NULL DEFAULT 0,
    "CreatedByUserName" text,
    "IsOnline" boolean NOT NULL DEFAULT false,
    "UserTypeDescription" text,
    "BankId" bigint,
    "CurrentSessionId" text,
    "LastActivityDate" timestamp,
    "UserId" serial PRIMARY KEY,
    "UserName" text,
    "UserType" text,
    "Email" text,
    "ExpirationDate" timestamp,
    "ForceChangePassword" boolean NOT NULL DEFAULT false,
    "FullName" text,
    "MerchantBranchId" bigint,
    "MerchantRefId" integer,
    "NotificationMethod" integer,
    "Phone" text,
    "Status" bigint NOT NULL DEFAULT 0,
    "TerminalNodeId" integer,
    "IsDeleted" boolean NOT NULL DEFAULT false,
    "CreationDate" timestamp,
    "FBToken" text,
    "Lang" text,
    "ApiAuthToken" text,
    "ApiAuthTokenExpireTime" timestamp,
    "SecureHashKey" text
);
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "TotalCount" integer NOT NULL DEFAULT 0;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "CreatedByUserName" text;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "IsOnline" boolean NOT NULL DEFAULT false;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "UserTypeDescription" text;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "BankId" bigint;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "CurrentSessionId" text;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "LastActivityDate" timestamp;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "UserName" text;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "UserType" text;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "Email" text;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "ExpirationDate" timestamp;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "ForceChangePassword" boolean NOT NULL DEFAULT false;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "FullName" text;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "MerchantBranchId" bigint;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "NotificationMethod" integer;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "Phone" text;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "Status" bigint NOT NULL DEFAULT 0;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "TerminalNodeId" integer;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "IsDeleted" boolean NOT NULL DEFAULT false;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "CreationDate" timestamp;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "FBToken" text;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "Lang" text;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "ApiAuthToken" text;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "ApiAuthTokenExpireTime" timestamp;
ALTER TABLE "UserProfile" ADD COLUMN IF NOT EXISTS "SecureHashKey" text;

CREATE TABLE IF NOT EXISTS "UserProfileSurveysAnswer" (
    "Id" bigserial PRIMARY KEY,
    "SurveyId" bigint NOT NULL DEFAULT 0,
    "UserId" bigint NOT NULL DEFAULT 0,
    "CreateDate" timestamp NOT NULL DEFAULT now()
);
ALTER TABLE "UserProfileSurveysAnswer" ADD COLUMN IF NOT EXISTS "SurveyId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "UserProfileSurveysAnswer" ADD COLUMN IF NOT EXISTS "UserId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "UserProfileSurveysAnswer" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp NOT NULL DEFAULT now();

CREATE TABLE IF NOT EXISTS "UserProfileSurveysAnswerDetail" (
    "Id" bigserial PRIMARY KEY,
    "UserProfileSurveysAnswerId" bigint NOT NULL DEFAULT 0,
    "SurveyQuestionId" bigint NOT NULL DEFAULT 0,
    "QuestionsAnswerForSurveyId" bigint,
    "AnswerValue" text
);
ALTER TABLE "UserProfileSurveysAnswerDetail" ADD COLUMN IF NOT EXISTS "UserProfileSurveysAnswerId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "UserProfileSurveysAnswerDetail" ADD COLUMN IF NOT EXISTS "SurveyQuestionId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "UserProfileSurveysAnswerDetail" ADD COLUMN IF NOT EXISTS "QuestionsAnswerForSurveyId" bigint;
ALTER TABLE "UserProfileSurveysAnswerDetail" ADD COLUMN IF NOT EXISTS "AnswerValue" text;

CREATE TABLE IF NOT EXISTS "UsersInRoles" (
    "Id" bigserial PRIMARY KEY,
    "UserId" integer NOT NULL DEFAULT 0,
    "RoleName" text
);
ALTER TABLE "UsersInRoles" ADD COLUMN IF NOT EXISTS "UserId" integer NOT NULL DEFAULT 0;
ALTER TABLE "UsersInRoles" ADD COLUMN IF NOT EXISTS "RoleName" text;

CREATE TABLE IF NOT EXISTS "VposTerminalConfig" (
    "Id" serial PRIMARY KEY,
    "NodeId" bigint NOT NULL DEFAULT 0
);
ALTER TABLE "VposTerminalConfig" ADD COLUMN IF NOT EXISTS "NodeId" bigint NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "WalletAccount" (
    "Id" serial PRIMARY KEY,
    "MobileNumber" text,
    "MerchantIdTahweel" text,
    "ParentMsisdn" text,
    "IsParent" boolean NOT NULL DEFAULT false,
    "IdentificationType" integer NOT NULL DEFAULT 0,
    "IdentificationNumber" text,
    "NationalId" text,
    "IssuancePlaceOfficeId" integer,
    "GovernorateId" integer,
    "IsDeleted" boolean NOT NULL DEFAULT false
);
ALTER TABLE "WalletAccount" ADD COLUMN IF NOT EXISTS "MobileNumber" text;
ALTER TABLE "WalletAccount" ADD COLUMN IF NOT EXISTS "MerchantIdTahweel" text;
ALTER TABLE "WalletAccount" ADD COLUMN IF NOT EXISTS "ParentMsisdn" text;
ALTER TABLE "WalletAccount" ADD COLUMN IF NOT EXISTS "IsParent" boolean NOT NULL DEFAULT false;
ALTER TABLE "WalletAccount" ADD COLUMN IF NOT EXISTS "IdentificationType" integer NOT NULL DEFAULT 0;
ALTER TABLE "WalletAccount" ADD COLUMN IF NOT EXISTS "IdentificationNumber" text;
ALTER TABLE "WalletAccount" ADD COLUMN IF NOT EXISTS "NationalId" text;
ALTER TABLE "WalletAccount" ADD COLUMN IF NOT EXISTS "IssuancePlaceOfficeId" integer;
ALTER TABLE "WalletAccount" ADD COLUMN IF NOT EXISTS "GovernorateId" integer;
ALTER TABLE "WalletAccount" ADD COLUMN IF NOT EXISTS "IsDeleted" boolean NOT NULL DEFAULT false;

CREATE TABLE IF NOT EXISTS "WebPagesMembership" (
    "Id" bigserial PRIMARY KEY,
    "PasswordVerificationToken" text,
    "PasswordChangedDate" timestamp,
    "Password" text,
    "UserId" integer NOT NULL DEFAULT 0,
    "CreateDate" timestamp
);
ALTER TABLE "WebPagesMembership" ADD COLUMN IF NOT EXISTS "PasswordVerificationToken" text;
ALTER TABLE "WebPagesMembership" ADD COLUMN IF NOT EXISTS "PasswordChangedDate" timestamp;
ALTER TABLE "WebPagesMembership" ADD COLUMN IF NOT EXISTS "Password" text;
ALTER TABLE "WebPagesMembership" ADD COLUMN IF NOT EXISTS "UserId" integer NOT NULL DEFAULT 0;
ALTER TABLE "WebPagesMembership" ADD COLUMN IF NOT EXISTS "CreateDate" timestamp;

CREATE TABLE IF NOT EXISTS "WithdrawalHistory" (
    "Id" bigserial PRIMARY KEY,
    "AggregatorID" integer NOT NULL DEFAULT 0,
    "Date" timestamp NOT NULL DEFAULT now(),
    "TotalAmount" numeric
);
ALTER TABLE "WithdrawalHistory" ADD COLUMN IF NOT EXISTS "AggregatorID" integer NOT NULL DEFAULT 0;
ALTER TABLE "WithdrawalHistory" ADD COLUMN IF NOT EXISTS "Date" timestamp NOT NULL DEFAULT now();
ALTER TABLE "WithdrawalHistory" ADD COLUMN IF NOT EXISTS "TotalAmount" numeric;

CREATE TABLE IF NOT EXISTS "WithdrawalHistoryDetails" (
    "Id" bigserial PRIMARY KEY,
    "Amount" numeric,
    "MerchantRefId" integer NOT NULL DEFAULT 0,
    "WithdrawalHistoryId" bigint NOT NULL DEFAULT 0
);
ALTER TABLE "WithdrawalHistoryDetails" ADD COLUMN IF NOT EXISTS "Amount" numeric;
ALTER TABLE "WithdrawalHistoryDetails" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer NOT NULL DEFAULT 0;
ALTER TABLE "WithdrawalHistoryDetails" ADD COLUMN IF NOT EXISTS "WithdrawalHistoryId" bigint NOT NULL DEFAULT 0;

CREATE TABLE IF NOT EXISTS "mVisaAccount" (
    "Id" bigserial PRIMARY KEY,
    "AccountId" text,
    "MerchantAccountId" text,
    "BankId" bigint NOT NULL DEFAULT 0,
    "MerchantRefId" integer,
    "TerminalNodeId" bigint,
    "IsMerchant" boolean NOT NULL DEFAULT false,
    "IsTemp" boolean NOT NULL DEFAULT false,
    "mVisaRange" integer NOT NULL DEFAULT 0,
    "mVisaSequence" integer NOT NULL DEFAULT 0,
    "LastUpdateDateTime" timestamp
);
ALTER TABLE "mVisaAccount" ADD COLUMN IF NOT EXISTS "AccountId" text;
ALTER TABLE "mVisaAccount" ADD COLUMN IF NOT EXISTS "MerchantAccountId" text;
ALTER TABLE "mVisaAccount" ADD COLUMN IF NOT EXISTS "BankId" bigint NOT NULL DEFAULT 0;
ALTER TABLE "mVisaAccount" ADD COLUMN IF NOT EXISTS "MerchantRefId" integer;
ALTER TABLE "mVisaAccount" ADD COLUMN IF NOT EXISTS "TerminalNodeId" bigint;
ALTER TABLE "mVisaAccount" ADD COLUMN IF NOT EXISTS "IsMerchant" boolean NOT NULL DEFAULT false;
ALTER TABLE "mVisaAccount" ADD COLUMN IF NOT EXISTS "IsTemp" boolean NOT NULL DEFAULT false;
ALTER TABLE "mVisaAccount" ADD COLUMN IF NOT EXISTS "mVisaRange" integer NOT NULL DEFAULT 0;
ALTER TABLE "mVisaAccount" ADD COLUMN IF NOT EXISTS "mVisaSequence" integer NOT NULL DEFAULT 0;
ALTER TABLE "mVisaAccount" ADD COLUMN IF NOT EXISTS "LastUpdateDateTime" timestamp;

CREATE TABLE IF NOT EXISTS "mVisaAdvice" (
    "Id" bigserial PRIMARY KEY,
    "CreationDate" timestamp NOT NULL DEFAULT now(),
    "RRN" text
);
ALTER TABLE "mVisaAdvice" ADD COLUMN IF NOT EXISTS "CreationDate" timestamp NOT NULL DEFAULT now();
ALTER TABLE "mVisaAdvice" ADD COLUMN IF NOT EXISTS "RRN" text;

CREATE TABLE IF NOT EXISTS "mVisaOrder" (
    "Id" bigserial PRIMARY KEY,
    "Amount" numeric,
    "Date" timestamp NOT NULL DEFAULT now(),
    "OrderId" text,
    "Status" integer NOT NULL DEFAULT 0,
    "TerminalNodeId" integer NOT NULL DEFAULT 0,
    "mVisaTransactionId" bigint
);
ALTER TABLE "mVisaOrder" ADD COLUMN IF NOT EXISTS "Amount" numeric;
ALTER TABLE "mVisaOrder" ADD COLUMN IF NOT EXISTS "Date" timestamp NOT NULL DEFAULT now();
ALTER TABLE "mVisaOrder" ADD COLUMN IF NOT EXISTS "OrderId" text;
ALTER TABLE "mVisaOrder" ADD COLUMN IF NOT EXISTS "Status" integer NOT NULL DEFAULT 0;
ALTER TABLE "mVisaOrder" ADD COLUMN IF NOT EXISTS "TerminalNodeId" integer NOT NULL DEFAULT 0;
ALTER TABLE "mVisaOrder" ADD COLUMN IF NOT EXISTS "mVisaTransactionId" bigint;

CREATE TABLE IF NOT EXISTS "mVisaTransaction" (
    "AcquirerCode" text,
    "B62" text,
    "ConsumerPAN" text,
    "Id" bigserial PRIMARY KEY,
    "MerchantType" text,
    "mVisaMerchantName" text,
    "mVisaTerminalName" text,
    "POSCondCode" text,
    "POSEntryMode" text,
    "ReferenceNumber" text,
    "TransactionId" bigint,
    "versions" text
);
ALTER TABLE "mVisaTransaction" ADD COLUMN IF NOT EXISTS "AcquirerCode" text;
ALTER TABLE "mVisaTransaction" ADD COLUMN IF NOT EXISTS "B62" text;
ALTER TABLE "mVisaTransaction" ADD COLUMN IF NOT EXISTS "ConsumerPAN" text;
ALTER TABLE "mVisaTransaction" ADD COLUMN IF NOT EXISTS "MerchantType" text;
ALTER TABLE "mVisaTransaction" ADD COLUMN IF NOT EXISTS "mVisaMerchantName" text;
ALTER TABLE "mVisaTransaction" ADD COLUMN IF NOT EXISTS "mVisaTerminalName" text;
ALTER TABLE "mVisaTransaction" ADD COLUMN IF NOT EXISTS "POSCondCode" text;
ALTER TABLE "mVisaTransaction" ADD COLUMN IF NOT EXISTS "POSEntryMode" text;
ALTER TABLE "mVisaTransaction" ADD COLUMN IF NOT EXISTS "ReferenceNumber" text;
ALTER TABLE "mVisaTransaction" ADD COLUMN IF NOT EXISTS "TransactionId" bigint;
ALTER TABLE "mVisaTransaction" ADD COLUMN IF NOT EXISTS "versions" text;

ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "MessageType" integer NOT NULL DEFAULT 0;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "AdditionalExternalRequest" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "APIKey" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "APIReferenceId" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "ExternalRequest" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "ExternalResponse" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "MoMoPayAPIToken" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "MoMoPayVersionTwoToken" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "AdditionalExternalResponse" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "APIUserId" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "APIUserPassword" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "ClientId" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "ClientSecret" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "CollectionWithNewCapabilitiesPrimaryKey" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "CollectionWithNewCapabilitiesSecondryKey" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "CorrelationId" bigint;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "CountryCode" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "IsMiGSEnabled" boolean NOT NULL DEFAULT false;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "MomoPayCollectionDraftCapabilitiesPrimaryKey" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "MomoPayCollectionDraftCapabilitiesSecondryKey" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "MomoPayCollectionPrimaryKey" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "MomoPayCollectionSecondryKey" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "MomoPayDisbursementWithNewCapabilitiesPrimaryKey" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "MomoPayDisbursementWithNewCapabilitiesSecondryKey" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "MomoPayDisbursmentPrimaryKey" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "MomoPayDisbursmentSecondryKey" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "MomoPayRemittancesPrimaryKey" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "MomoPayRemittancesSecondryKey" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "MomoPayRemittanceWithNewCapabilitiesPrimaryKey" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "MomoPayRemittanceWithNewCapabilitiesSecondryKey" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "MomoPaySMSVersion" integer NOT NULL DEFAULT 0;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "MoMoPayTargetEnvironment" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "SSLCertPassword" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "StoreId" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "TPClientId" bigint;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "TPEncryptionKey" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "TPMerchantId" bigint;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "TPMerchantName" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "ManualCheckStatus" boolean NOT NULL DEFAULT false;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "SamsungPayAPI" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "SamsungPaySDKJS" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "SSLCertData" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "SSLCertFile" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "TPClientSecret" text;
ALTER TABLE "Host" ADD COLUMN IF NOT EXISTS "Name" text;

CREATE TABLE IF NOT EXISTS "BankCommunicator" (
    "BankId" bigserial PRIMARY KEY,
    "IsActive" boolean NOT NULL DEFAULT false,
    "HostsOrderEcommerce" text,
    "HostsOrderPOS" text,
    "Name" text
);
ALTER TABLE "BankCommunicator" ADD COLUMN IF NOT EXISTS "IsActive" boolean NOT NULL DEFAULT false;
ALTER TABLE "BankCommunicator" ADD COLUMN IF NOT EXISTS "HostsOrderEcommerce" text;
ALTER TABLE "BankCommunicator" ADD COLUMN IF NOT EXISTS "HostsOrderPOS" text;
ALTER TABLE "BankCommunicator" ADD COLUMN IF NOT EXISTS "Name" text;

-- Seed rows that the jobs need to start: the configuration parameters the framework reads, and lookups.
INSERT INTO "ConfParameter" ("ParamName", "ParamValue")
SELECT v.name, v.value FROM (VALUES ('LogOutTimeOut', '30'), ('MaintenanceMode', 'false'), ('IsSettlementMode', 'false'), ('DefaultCurrency', '818')) AS v(name, value)
WHERE NOT EXISTS (SELECT 1 FROM "ConfParameter" c WHERE c."ParamName" = v.name AND c."BankId" IS NULL);

INSERT INTO "Currency" ("Id", "Name", "DecimalPlace")
SELECT v.id, v.name, 2 FROM (VALUES (818, 'EGP'), (840, 'USD')) AS v(id, name)
WHERE NOT EXISTS (SELECT 1 FROM "Currency" c WHERE c."Id" = v.id);

-- Reference rows that the program caches (CacheManager) and checks a merchant's ids against: a country and its states,
-- category codes, a governorate and an issuance place office of it (a merchant's Tahweel wallet)
INSERT INTO "Country" ("Id", "Name", "PhoneCode")
SELECT 818, 'Egypt', '20' WHERE NOT EXISTS (SELECT 1 FROM "Country" WHERE "Id" = 818);
INSERT INTO "State" ("Name", "CountryId")
SELECT v.name, 818 FROM (VALUES ('Cairo'), ('Giza')) AS v(name)
WHERE NOT EXISTS (SELECT 1 FROM "State" s WHERE s."Name" = v.name AND s."CountryId" = 818);
INSERT INTO "MerchantCategoryCode" ("Id", "CatName")
SELECT v.id, v.name FROM (VALUES (5411, 'Grocery Stores, Supermarkets'), (5812, 'Eating Places, Restaurants'), (5942, 'Book Stores')) AS v(id, name)
WHERE NOT EXISTS (SELECT 1 FROM "MerchantCategoryCode" c WHERE c."Id" = v.id);
INSERT INTO "Governorate" ("Name")
SELECT 'Cairo' WHERE NOT EXISTS (SELECT 1 FROM "Governorate" WHERE "Name" = 'Cairo');
INSERT INTO "IssuancePlaceOffice" ("Name", "GovernorateId")
SELECT 'Cairo Civil Registry', g."Id" FROM "Governorate" g
WHERE g."Name" = 'Cairo' AND NOT EXISTS (SELECT 1 FROM "IssuancePlaceOffice" o WHERE o."GovernorateId" = g."Id");

INSERT INTO "Lookup" ("Entity", "Value", "DisplayName", "DisplayNameAr")
SELECT v.entity, v.value, v.name, v.name_ar FROM (VALUES
    ('BenefitType', '101', 'Benefit Debit', NULL),
    ('BenefitType', '102', 'Benefit Credit', NULL),
    ('BenefitType', '105', 'Benefit Test Card', NULL),
    ('UserGroup', '1', 'Administrator', NULL),
    ('UserGroup', '2', 'Maker', NULL),
    ('UserGroup', '3', 'Approver', NULL)) AS v(entity, value, name, name_ar)
WHERE NOT EXISTS (SELECT 1 FROM "Lookup" l WHERE l."Entity" = v.entity AND l."Value" = v.value);

-- Sign-in: trials, dormancy, OTP by SMS through the SMS gateway stand-in (stubs/sms-gateway.py on 127.0.0.1:8092).
INSERT INTO "ConfParameter" ("ParamName", "ParamValue")
SELECT v.name, v.value FROM (VALUES
    ('LoginTrialsNumber', '3'), ('UsersNotLoginForPastDays', '90'), ('FirstTimeLoginDormantDuration', '30'),
    ('IsCaptchaEnabled', 'false'), ('MisuseEnabled', 'false'), ('UserNamesForcedOTP', ''), ('IsOtpSimulation', '0'),
    ('OTPVerificationMethod', 'sms'), ('OTPSMSMessageTemplate', 'Your SOLRANEX verification code is {0}'),
    ('OTPEmailSubject', 'SOLRANEX verification code'), ('OTPEmailMessageTemplate', 'Your SOLRANEX verification code is {0}'),
    ('VerificationCodeExpiryTime', '05:00'), ('MaxNumberOfExportRecords', '10000'), ('TimeToVaildateUser', '10'),
    ('VodafoneSMSAccountId', 'solranex'), ('VodafoneSMSPassword', 'solranex'), ('VodafoneSMSSenderName', 'SOLRANEX'),
    ('VodafoneSecretKey', 'solranex'), ('VodafoneServiceUrl', 'http://127.0.0.1:8092/sms')) AS v(name, value)
WHERE NOT EXISTS (SELECT 1 FROM "ConfParameter" c WHERE c."ParamName" = v.name AND c."BankId" IS NULL);

-- User notifications: the password a new or notified user is given goes by SMS or e-mail.
INSERT INTO "ConfParameter" ("ParamName", "ParamValue")
SELECT v.name, v.value FROM (VALUES
    ('UserCreationSendSMSMessage', 'Your SOLRANEX user name is {0} and your password is {1}'),
    ('UserNewPasswordSendSMSMessage', 'Your new SOLRANEX password is {0}'),
    ('UserNewPasswordSendSMSMessage_Ar', 'Your new SOLRANEX password is {0}'),
    ('UserCreationSubjectEmailTemplate', 'Your SOLRANEX user'),
    ('UserCreationBodyEmailTemplate', 'Dear {FullName}, your SOLRANEX user name is {UserName} and your password is {Password}.'),
    ('UserResetPasswordSubjectEmailTemplate', 'Your new SOLRANEX password'),
    ('UserResetPasswordBodyEmailTemplate', 'Dear {FullName}, your new SOLRANEX password is {Password}.')) AS v(name, value)
WHERE NOT EXISTS (SELECT 1 FROM "ConfParameter" c WHERE c."ParamName" = v.name AND c."BankId" IS NULL);

-- E-mail through the mail server stand-in (stubs/mail-server.py, SMTP on 127.0.0.1:2525).
INSERT INTO "ConfParameter" ("ParamName", "ParamValue")
SELECT v.name, v.value FROM (VALUES
    ('SendEmailSMTPHost', '127.0.0.1'), ('SendEmailSMTPPort', '2525'), ('SendEmailWithEnableSSL', 'false'),
    ('FromAddress', 'noreply@solranex.local'), ('MailFrom', 'noreply@solranex.local')) AS v(name, value)
WHERE NOT EXISTS (SELECT 1 FROM "ConfParameter" c WHERE c."ParamName" = v.name AND c."BankId" IS NULL);

-- The PWMS wallet system, through its stand-in (stubs/pwms.py on 127.0.0.1:8094).
INSERT INTO "ConfParameter" ("ParamName", "ParamValue")
SELECT 'PWMSServiceUrl', 'http://127.0.0.1:8094/pwms'
WHERE NOT EXISTS (SELECT 1 FROM "ConfParameter" c WHERE c."ParamName" = 'PWMSServiceUrl' AND c."BankId" IS NULL);

-- Transaction types (TransactionTypeLookup), which settlement and reports read.
INSERT INTO "TransactionTypes" ("TransactionTypeId", "DisplayName", "IsRefund")
SELECT v.id, v.name, v.refund FROM (VALUES (1, 'Sale', false), (2, 'Refund', true), (3, 'Void Sale', true), (4, 'Void Refund', false),
    (11, 'Reversal', true), (19, 'Offline Refund Meeza', true), (20, 'Cash', false), (998, 'Aggregator Fee', false), (1002, 'Sale SVA', false), (1011, 'Consumer Presented', false), (1012, 'Cash Out', true), (3000, 'Request to Pay', false)) AS v(id, name, refund)
WHERE NOT EXISTS (SELECT 1 FROM "TransactionTypes" t WHERE t."TransactionTypeId" = v.id);
-- The card transactions' message type and processing code (ExecuteTransaction looks the type up by them), channel Card
UPDATE "TransactionTypes" t SET "MessageTypeID" = v.mti, "ProcessingCode" = v.code, "TransactionChannel" = 7
FROM (VALUES (1, '200', '000000'), (2, '200', '200000'), (3, '200', '020000'), (11, '400', '000000'), (19, NULL, NULL)) AS v(id, mti, code)
WHERE t."TransactionTypeId" = v.id AND t."TransactionChannel" = 0;
INSERT INTO "ConfParameter" ("ParamName", "ParamValue")
SELECT 'IsEnableOfflineRefundNPS', 'false' WHERE NOT EXISTS (SELECT 1 FROM "ConfParameter" c WHERE c."ParamName" = 'IsEnableOfflineRefundNPS' AND c."BankId" IS NULL);

-- Exported files (CSV, ZIP, PDF) go under this folder, relative to the host's working directory.
INSERT INTO "ConfParameter" ("ParamName", "ParamValue")
SELECT 'PathToSaveExportFiles', 'exports'
WHERE NOT EXISTS (SELECT 1 FROM "ConfParameter" c WHERE c."ParamName" = 'PathToSaveExportFiles' AND c."BankId" IS NULL);

-- Message formats of the hosts (ids as Common.Constants.MessageFormat), each with the message type that picks its communicator
-- in HostsCommunicatorFactory: 1 ISO, 2 middleware, 3 HTTP, 4 host API, 5 SOAP, 6 NPS.
INSERT INTO "CommunicationMessageFormat" ("Id", "Name", "MessageTypeId")
SELECT v.id, v.name, v.type FROM (VALUES
    (1, 'ACIWorldWide', 1),
    (2, 'BankNotification', 3),
    (3, 'CyberSource', 4),
    (4, 'CyButeNGeniusOnline', 3),
    (5, 'ECommerce', 2),
    (6, 'EPG', 4),
    (7, 'FSS', 1),
    (8, 'InvoiceCloud', 3),
    (9, 'MiGS', 4),
    (10, 'MOMOPayNotification', 4),
    (11, 'MPGS', 4),
    (12, 'POS', 1),
    (13, 'POS_NPS', 6),
    (14, 'STC', 3),
    (15, 'Telr', 3),
    (16, 'Thawani', 3),
    (17, 'VISA', 1),
    (18, 'VisaBankNotification', 3),
    (19, 'TXN_ApplePay_API', 4),
    (20, 'TXN_Benefit_API', 4),
    (21, 'TXN_CyberSource_API', 4),
    (22, 'TXN_EPG_API', 4),
    (23, 'TXN_FD_SOAP_WS', 5),
    (24, 'TXN_MOMOPayAPI', 4),
    (25, 'TXN_RENMETECTouchPoints_API', 4),
    (26, 'TXN_Samsung_API', 4),
    (27, 'TXN_UPG_API', 4),
    (28, 'TXN_YELLOWBIRDAPI', 4)) AS v(id, name, type)
WHERE NOT EXISTS (SELECT 1 FROM "CommunicationMessageFormat" f WHERE f."Id" = v.id);

-- Terminals: the terminal types (ids = Common.Constants.TerminalTypes), the bulk upload's thread counts,
-- and the configuration that templates start from: the UI tabs (one named Files), a file category,
-- two parameters (a text and the files), the default profile with the text's value, the default template.
INSERT INTO "TerminalType" ("Id", "TypeName", "InvetoryAllowed")
SELECT v.id, v.name, v.inventory FROM (VALUES
    (101, 'Mobile POS', true), (102, 'Desktop POS', true), (103, 'PayLink', false),
    (104, 'Digital QR', false), (105, 'Web', false), (106, 'VPOS', false)) AS v(id, name, inventory)
WHERE NOT EXISTS (SELECT 1 FROM "TerminalType" t WHERE t."Id" = v.id);

INSERT INTO "ConfParameter" ("ParamName", "ParamValue")
SELECT v.name, v.value FROM (VALUES ('ThreadCountBulkTerminalValidation', '1'), ('ThreadCountBulkTerminalSave', '1'), ('ThreadCountBulkMerchantValidation', '1'), ('ThreadCountBulkMerchantSave', '1'),
    ('ThreadCountBulkR2PValidation', '1'), ('ThreadCountBulkR2PSave', '1'), ('ThreadCountBulkRefundValidation', '1'), ('ThreadCountBulkRefundSave', '1'),
    ('MaxNoOfTimesToSendSameReceiptToSameEmail', '3'), ('PathToSaveManualSettlementReports', 'Settlements'), ('VATPercentageValue', '14'), ('BillingManualFixedFinance', 'INV'), ('TakeMDRWithRefund', 'false')) AS v(name, value)
WHERE NOT EXISTS (SELECT 1 FROM "ConfParameter" c WHERE c."ParamName" = v.name AND c."BankId" IS NULL);

INSERT INTO "ParamtersUITab" ("Id", "TabName", "DisplayOrder")
SELECT v.id, v.name, v.ord FROM (VALUES (1, 'General', 1), (2, 'Files', 2)) AS v(id, name, ord)
WHERE NOT EXISTS (SELECT 1 FROM "ParamtersUITab" t WHERE t."Id" = v.id);

INSERT INTO "FileCategory" ("Id", "Name")
SELECT 1, 'Logos' WHERE NOT EXISTS (SELECT 1 FROM "FileCategory" WHERE "Id" = 1);

INSERT INTO "Parameter" ("Id", "Name", "Label", "Description", "Type", "IsMulti", "IsTerminalSpecific", "DisplayOrder", "ParamtersUiTabId")
SELECT v.id, v.name, v.label, v.descr, v.type, v.multi, false, v.ord, v.tab FROM (VALUES
    (1, 'ReceiptHeader', 'Receipt header', 'The text printed at the top of each receipt', 'Text', false, 1, 1),
    (2, 'Files', 'Files', 'The files the terminal downloads', 'FileCategory', true, 2, 2)) AS v(id, name, label, descr, type, multi, ord, tab)
WHERE NOT EXISTS (SELECT 1 FROM "Parameter" p WHERE p."Id" = v.id);

INSERT INTO "ConfigurationProfile" ("Id", "ConfigurationVersion", "LastModifiedDate")
SELECT 1, '00000000-0000-0000-0000-000000000001', now() WHERE NOT EXISTS (SELECT 1 FROM "ConfigurationProfile" WHERE "Id" = 1);

INSERT INTO "ConfigurationProfileParamter" ("ConfigurationProfileId", "ParameterId", "ParamterValue")
SELECT 1, 1, 'SOLRANEX' WHERE NOT EXISTS (SELECT 1 FROM "ConfigurationProfileParamter" c WHERE c."ConfigurationProfileId" = 1);

INSERT INTO "TerminalTemplate" ("Id", "TemplateName", "ConfigurationProfile_Id", "IsDeleted")
SELECT 1, 'Default', 1, false WHERE NOT EXISTS (SELECT 1 FROM "TerminalTemplate" WHERE "Id" = 1);

UPDATE "TerminalType" SET "TerminalTemplate_Id" = 1 WHERE "TerminalTemplate_Id" IS NULL AND "InvetoryAllowed";

SELECT setval(pg_get_serial_sequence('"ParamtersUITab"', 'Id'), (SELECT max("Id") FROM "ParamtersUITab"));
SELECT setval(pg_get_serial_sequence('"FileCategory"', 'Id'), (SELECT max("Id") FROM "FileCategory"));
SELECT setval(pg_get_serial_sequence('"Parameter"', 'Id'), (SELECT max("Id") FROM "Parameter"));
SELECT setval(pg_get_serial_sequence('"ConfigurationProfile"', 'Id'), (SELECT max("Id") FROM "ConfigurationProfile"));
SELECT setval(pg_get_serial_sequence('"TerminalTemplate"', 'Id'), (SELECT max("Id") FROM "TerminalTemplate"));
SELECT setval(pg_get_serial_sequence('"TerminalType"', 'Id'), (SELECT max("Id") FROM "TerminalType"));

-- NPG: the format of the NPG host (ISO 8583:1993, MessageFormat.Ascii_High) is of the NPG message type (9).
INSERT INTO "CommunicationMessageFormat" ("Id", "Name", "MessageTypeId")
SELECT 30, 'Ascii_High', 9 WHERE NOT EXISTS (SELECT 1 FROM "CommunicationMessageFormat" WHERE "Id" = 30);
-- An ISO 8583 host (MessageFormat.ISO_87) is of the ISO message type (1): ISOHostsCommunicator, its terminals' batch uploads (0320) through SendBatch.
INSERT INTO "CommunicationMessageFormat" ("Id", "Name", "MessageTypeId")
SELECT 49, 'ISO_87', 1 WHERE NOT EXISTS (SELECT 1 FROM "CommunicationMessageFormat" WHERE "Id" = 49);

-- YallaBill's pay-link orders: the invoice cloud (stand-in stubs/invoice-cloud.py on 127.0.0.1:8099).
INSERT INTO "ConfParameter" ("ParamName", "ParamValue")
SELECT 'InvoiceCloudServiceUrl', 'http://127.0.0.1:8099' WHERE NOT EXISTS (SELECT 1 FROM "ConfParameter" c WHERE c."ParamName" = 'InvoiceCloudServiceUrl' AND c."BankId" IS NULL);

-- PWMS wallet payments (ExecuteWallet, CheckMerchantLimit): the wallet's transaction types (message type 700, by the
-- processing code of the service code), the requests' secure hash, push notifications through the SMS gateway stand-in.
INSERT INTO "TransactionTypes" ("TransactionTypeId", "DisplayName", "IsRefund", "ProcessingCode", "MessageTypeID")
SELECT v.id, v.name, v.refund, v.code, '700' FROM (VALUES (6, 'Wallet Sale', false, '0'), (12, 'P2M Refund', true, '1')) AS v(id, name, refund, code)
WHERE NOT EXISTS (SELECT 1 FROM "TransactionTypes" t WHERE t."TransactionTypeId" = v.id);
-- a wallet sale is pulled from the payer's wallet: RefundTransaction refunds it through the wallet system
UPDATE "TransactionTypes" SET "TransactionChannel" = 13 WHERE "TransactionTypeId" = 6 AND "TransactionChannel" = 0;

INSERT INTO "ConfParameter" ("ParamName", "ParamValue")
SELECT v.name, v.value FROM (VALUES
    ('SecureHashEnabled', 'true'), ('CheckBalanceForBACC', 'false'), ('IsUseSignalR', 'false'),
    ('EnableMultiRefundTransactionPerBank', 'false'), ('PushNotificationServiceUrl', 'http://127.0.0.1:8092/push')) AS v(name, value)
WHERE NOT EXISTS (SELECT 1 FROM "ConfParameter" c WHERE c."ParamName" = v.name AND c."BankId" IS NULL);

-- The range new merchant ids are drawn from (GetNewMerchantId)
INSERT INTO "ConfParameter" ("ParamName", "ParamValue")
SELECT v.name, v.value FROM (VALUES ('MerchantIdsFrom', '100000000'), ('MerchantIdsTo', '999999999')) AS v(name, value)
WHERE NOT EXISTS (SELECT 1 FROM "ConfParameter" c WHERE c."ParamName" = v.name AND c."BankId" IS NULL);

-- The hosts' response codes that transactions carry (ISO 8583 action codes), as the searches, receipts and answers name them
INSERT INTO "TransactionResponse" ("Code", "ActionCode", "Description")
SELECT v.code, v.action, v.description FROM (VALUES (0, '00', 'Approved'), (5, '05', 'Do not honour'), (14, '14', 'Invalid card number'),
    (51, '51', 'Not sufficient funds'), (54, '54', 'Expired card'), (55, '55', 'Incorrect PIN'), (91, '91', 'Issuer unavailable')) AS v(code, action, description)
WHERE NOT EXISTS (SELECT 1 FROM "TransactionResponse" r WHERE r."Code" = v.code);

-- Direct debit and credit of a merchant (DebitCreditTransaction), the withdrawals and AMS rows named by TransactionTypeEnum
INSERT INTO "TransactionTypes" ("TransactionTypeId", "DisplayName", "IsRefund")
SELECT v.id, v.name, v.refund FROM (VALUES (31, 'Direct Debit', true), (32, 'Direct Credit', false),
    (1000, 'Manual Withdrawal', true), (1004, 'Partial Payment', false), (1020, 'Net Amount', false), (1021, 'UP Cashback', false),
    (2002, 'Bulk Merchant Withdrawal', true), (2011, 'Merchant Withdrawal', true)) AS v(id, name, refund)
WHERE NOT EXISTS (SELECT 1 FROM "TransactionTypes" t WHERE t."TransactionTypeId" = v.id);
-- The currency's description is the name that receipts, orders and notifications write
UPDATE "Currency" SET "Describtion" = 'EGP', "DescriptionAr" = 'ج.م' WHERE "Id" = 818 AND "Describtion" IS NULL;
UPDATE "Currency" SET "Describtion" = 'USD' WHERE "Id" = 840 AND "Describtion" IS NULL;
-- The pay-link page that an order's URL opens (set it to the page's address)
INSERT INTO "ConfParameter" ("ParamName", "ParamValue")
SELECT 'LightboxURL', 'http://127.0.0.1:8080/PayLink' WHERE NOT EXISTS (SELECT 1 FROM "ConfParameter" c WHERE c."ParamName" = 'LightboxURL' AND c."BankId" IS NULL);

-- The card sale and refund through the MPGS gateway (ExecuteTransaction gives them these types), channel Card
INSERT INTO "TransactionTypes" ("TransactionTypeId", "DisplayName", "IsRefund", "TransactionChannel")
SELECT v.id, v.name, v.refund, 7 FROM (VALUES (37, 'Sale MPGS', false), (38, 'Refund MPGS', true)) AS v(id, name, refund)
WHERE NOT EXISTS (SELECT 1 FROM "TransactionTypes" t WHERE t."TransactionTypeId" = v.id);

-- The terminals' Cube service: PayMob's Accept API (ExecutePM; stand-in stubs/paymob.py on 127.0.0.1:8102, the API key and
-- wallet integration it is given) and the BEE biller's services list (FetchBillerServices, UpdateServicesList; stand-in
-- stubs/bee.py on 127.0.0.1:8103). Set them to the real services and the merchant's PayMob account.
INSERT INTO "ConfParameter" ("ParamName", "ParamValue")
SELECT v.name, v.value FROM (VALUES ('PayMobServiceUrl', 'http://127.0.0.1:8102'), ('PayMobApiKey', 'solranex-paymob'), ('PayMobIntegrationId', '1'),
    ('BEEServiceUrl', 'http://127.0.0.1:8103')) AS v(name, value)
WHERE NOT EXISTS (SELECT 1 FROM "ConfParameter" c WHERE c."ParamName" = v.name AND c."BankId" IS NULL);

-- The portal's root, under which a payment's customer receipt opens by its token (the pay-link service's GetReceiptLink, the
-- receipt link of a sale's SMS); set it to the portal's address
INSERT INTO "ConfParameter" ("ParamName", "ParamValue")
SELECT 'BraroNiaRoot', 'http://127.0.0.1:8080' WHERE NOT EXISTS (SELECT 1 FROM "ConfParameter" c WHERE c."ParamName" = 'BraroNiaRoot' AND c."BankId" IS NULL);
-- The pay-link service's payments: an MPGS merchant's authorization (200/200100) and its capture (200/200200), channel Card;
-- a wallet merchant's transfer to another (M2M send and receive), channel Wallet
INSERT INTO "TransactionTypes" ("TransactionTypeId", "DisplayName", "IsRefund", "MessageTypeID", "ProcessingCode", "TransactionChannel")
SELECT v.id, v.name, v.refund, v.mti, v.code, v.channel FROM (VALUES (23, 'Authorize', false, '200', '200100', 7), (24, 'Capture', false, '200', '200200', 7),
    (7, 'M2M Send', true, NULL, NULL, 17), (8, 'M2M Receive', false, NULL, NULL, 17)) AS v(id, name, refund, mti, code, channel)
WHERE NOT EXISTS (SELECT 1 FROM "TransactionTypes" t WHERE t."TransactionTypeId" = v.id);
-- The OTPs that the pay-link service sends (a merchant's cash payment, a card's points payment), kept as their SHA-256
CREATE TABLE IF NOT EXISTS "PayLinkOTP" (
    "Id" bigserial PRIMARY KEY,
    "Purpose" integer NOT NULL DEFAULT 0,
    "MerchantRefId" integer NOT NULL DEFAULT 0,
    "TerminalNodeId" integer NOT NULL DEFAULT 0,
    "Mobile" text,
    "OTPHash" text,
    "Amount" bigint NOT NULL DEFAULT 0,
    "ExpiryDate" timestamp NOT NULL DEFAULT now(),
    "IsUsed" boolean NOT NULL DEFAULT false,
    "CreationDate" timestamp NOT NULL DEFAULT now()
);
-- The outside services of the pay-link service: the identity service that checks API tokens (stubs/identity.py), the 3-D Secure
-- server (stubs/threeds.py) and the card tokenization service (stubs/tokenization.py); an OTP's validity in minutes. Set them
-- to the real services.
INSERT INTO "ConfParameter" ("ParamName", "ParamValue")
SELECT v.name, v.value FROM (VALUES ('IdentityServiceUrl', 'http://127.0.0.1:8104'), ('ThreeDSServerUrl', 'http://127.0.0.1:8105'),
    ('BraroniaTokenizationServiceUrl', 'http://127.0.0.1:8107'), ('PayLinkOTPValidityMinutes', '5')) AS v(name, value)
WHERE NOT EXISTS (SELECT 1 FROM "ConfParameter" c WHERE c."ParamName" = v.name AND c."BankId" IS NULL);
