using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class NPSMerchantSettlementTransaction
    {
        public int? MerchantRefId { get; set; }
        public object AcquirerId { get; set; }
        public string AcquiringInstitutionIdentificationCode { get; set; }
        public string AcquiringInstitutionIdentificationCodePOS { get; set; }
        public decimal? Amount { get; set; }
        public string AuthCode { get; set; }
        public string CaptureDate { get; set; }
        public string CardNo { get; set; }
        public string CategoryCodeID { get; set; }
        public object CityName { get; set; }
        public object CountryName { get; set; }
        public object CurrencyId { get; set; }
        public DateTime? Date { get; set; }
        public string EncryptedCardNo { get; set; }
        public string ExternalReceiptNo { get; set; }
        public string ExternalReceiptToken { get; set; }
        public object ForwardingInstID { get; set; }
        public object MerchantName { get; set; }
        public object PosConditionCode { get; set; }
        public string ReceiptToken { get; set; }
        public object STAN { get; set; }
        public object TerminalId { get; set; }
        public string Token3D { get; set; }
        public string TransactionMethodId { get; set; }
        public int TxnTypeId { get; set; }
        public long ID { get; set; }
    }
}
