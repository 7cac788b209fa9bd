using Common.DbPropertyLayer;
using Framework.Definitions.Cube;
using System;
using System.Collections.Generic;

namespace Common.Message.CubeMessages
{
    public class ExecuteTransactionReq : CubeRequestBase
    {
        public long PointCardTotalAmount { get; set; }
        public long? PointCardTrxnId { get; set; }
        public string AcquirerTerminalId { get; set; }
        public string AcquiringInstID { get; set; }
        public string ActionCode { get; set; }
        public AdditionalCustomerData AdditionalCustomerData { get; set; }
        public string AmountTrxn { get; set; }
        public string ApplicationID { get; set; }
        public string ApplicationLabel { get; set; }
        public string ApplicationName { get; set; }
        public string ApprovalCode { get; set; }
        public string AuthCode { get; set; }
        public string B60 { get; set; }
        public string B62 { get; set; }
        public string B63 { get; set; }
        public string BankId { get; set; }
        public string BatchID { get; set; }
        public string BenefitPaymentId { get; set; }
        public string BillerId { get; set; }
        public string CampaignId { get; set; }
        public string CardAcceptorBusinessCode { get; set; }
        public string CardAcceptorIDcode { get; set; }
        public string CardAcceptorNameLocation { get; set; }
        public string CardAcceptorTerminalID { get; set; }
        public string CardHolderName { get; set; }
        public string CurrencyCodeTrxn { get; set; }
        public string cvv2 { get; set; }
        public string DateEffective { get; set; }
        public string DateExpiration { get; set; }
        public string DateTimeLocalTrxn { get; set; }
        public string DatetimeTransmission { get; set; }
        public string DeviceFingerPrint { get; set; }
        public string EComIp { get; set; }
        public string email { get; set; }
        public string ExchangeRate { get; set; }
        public string ExtraInformation { get; set; }
        public string FeeAmount { get; set; }
        public string field63 { get; set; }
        public List<TransactionFieldData> Fields { get; set; }
        public string FingerPrintReference { get; set; }
        public int ForeignAmount { get; set; }
        public string ForeignCurrencyCode { get; set; }
        public string FunctionCode { get; set; }
        public int HostID { get; set; }
        public string HostName { get; set; }
        public string ICCardSystemRelatedData { get; set; }
        public string InvoiceNo { get; set; }
        public bool IsAllowEnforce3DSAmount { get; set; }
        public string ISFromPOS { get; set; }
        public bool IsICNotify { get; set; }
        public bool IsLocalInvoice { get; set; }
        public bool IsMerchant3DSecure { get; set; }
        public bool? isOfflinePinValid { get; set; }
        public bool? isOnlinePinValid { get; set; }
        public bool IsSaveCard { get; set; }
        public bool IsWebRequest { get; set; }
        public double Lat { get; set; }
        public double Lng { get; set; }
        public string MerchantName { get; set; }
        public string MerchantReference { get; set; }
        public string MerchantType { get; set; }
        public string MessageTypeID { get; set; }
        public string MobileNo { get; set; }
        public string MomoPayCommissionAmount { get; set; }
        public decimal MomoPayOrderTotalDeliveryAmount { get; set; }
        public MomoPaySubMerchantsData MomoPaySubMerchantsData { get; set; }
        public string MotoFlag { get; set; }
        public string MPGSOrderId { get; set; }
        public string MsgReasonCode { get; set; }
        public bool NotifyOrderPayment { get; set; }
        public string NPGAcquirerCode { get; set; }
        public string NPSAcquirerCode { get; set; }
        public string OrderId { get; set; }
        public DateTime? OrgTranDate { get; set; }
        public string OrgTrxnStan { get; set; }
        public long OriginalTransactionId { get; set; }
        public string PAN { get; set; }
        public string PinBlock { get; set; }
        public string PINData { get; set; }
        public string PINKey { get; set; }
        public string POSCondCode { get; set; }
        public string POSEntryMode { get; set; }
        public string ProcessingCode { get; set; }
        public int? PushOrderId { get; set; }
        public string RefundReason { get; set; }
        public int RefundSource { get; set; }
        public int? RefundUserCreatorId { get; set; }
        public string RetrievalRefNr { get; set; }
        public string SecureHash { get; set; }
        public string ServiceId { get; set; }
        public List<TransactionServiceData> Services { get; set; }
        public string SignatureRequired { get; set; }
        public string SystemTraceNr { get; set; }
        public string TargetTransactionId { get; set; }
        public string TipAmount { get; set; }
        public string TokenCardAliasName { get; set; }
        public string TokenCustomerId { get; set; }
        public string Track2Data { get; set; }
        public string TransactionNo { get; set; }
        public string TxnSource { get; set; }
        public string UniqueReferenceNumber { get; set; }
        public string vpc_3DSXID { get; set; }
        public string vpc_OrderId { get; set; }
        public string vpc_VerToken { get; set; }
    }
}
