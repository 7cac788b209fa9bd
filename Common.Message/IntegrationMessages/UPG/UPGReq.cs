using System;
using System.Collections.Generic;
using Common.Message.IntegrationMessages;

namespace Common.Message.IntegrationMessages.UPG
{
    public class UPGReq : ExternalUPGRequestBase
    {
        public decimal? Amount { get; set; }
        public string BillNumber { get; set; }
        public string ConsumerMobileNumber { get; set; }
        public decimal ConvenienceFeeFixed { get; set; }
        public decimal ConvenienceFeePercentage { get; set; }
        public int Currency { get; set; }
        public string CustomerLabel { get; set; }
        public string DateTimeLocalTrxn { get; set; }
        public string LoyaltyNumber { get; set; }
        public int MaxNumberOfPayment { get; set; }
        public string MerchantId { get; set; }
        public string MerchantReference { get; set; }
        public bool mVisaQR { get; set; }
        public string PurposeOfTransaction { get; set; }
        public string SecureHash { get; set; }
        public bool TahweelQR { get; set; }
        public long? TerminalId { get; set; }
        public bool Tip { get; set; }
        public string Validity { get; set; }
    }
}
