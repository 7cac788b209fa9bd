/*
 * Carries one settlement transaction row with card, acquirer, location and receipt fields. Most
 * values are strings, CaptureDate and CategoryCodeID among them, while Date is a nullable
 * DateTime.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class NPSMerchantSettlementTransaction
    {
        public int? MerchantRefId { get; set; }
        public int? AcquirerId { get; set; }
        public string AcquiringInstitutionIdentificationCode { get; set; }
        public string AcquiringInstitutionIdentificationCodePOS { get; set; }
        public decimal? Amount { get; set; }
        public string AuthCode { get; set; }
        public string CaptureDate { get; set; }
        /// <summary>
        /// CardNo and EncryptedCardNo are separate strings. Nothing here links or converts one to
        /// the other, so callers choose which one to read.
        /// </summary>
        public string CardNo { get; set; }
        public string CategoryCodeID { get; set; }
        public string CityName { get; set; }
        public string CountryName { get; set; }
        public short? CurrencyId { get; set; }
        public DateTime? Date { get; set; }
        public string EncryptedCardNo { get; set; }
        public string ExternalReceiptNo { get; set; }
        public string ExternalReceiptToken { get; set; }
        public string ForwardingInstID { get; set; }
        public string MerchantName { get; set; }
        public string PosConditionCode { get; set; }
        public string ReceiptToken { get; set; }
        public string STAN { get; set; }
        /// <summary>
        /// TerminalId is a non-nullable decimal and ID a long, so both read 0 when unset.
        /// MerchantRefId and AcquirerId, by contrast, are nullable ints.
        /// </summary>
        public decimal TerminalId { get; set; }
        public string Token3D { get; set; }
        public string TransactionMethodId { get; set; }
        public int TxnTypeId { get; set; }
        public long ID { get; set; }
    }
}
