/*
 * Values for one transaction SMS: recipient number, template text, bank, merchant, PAN, amount,
 * currency, receipt token and reference. IsSendSMS defaults to false and CommunicationLogId to 0
 * until set, while BankId is nullable.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.BankNotificationManagement
{
    public class SMSModel
    {
        public string Amount { get; set; }
        public long? BankId { get; set; }
        public string BankName { get; set; }
        public long CommunicationLogId { get; set; }
        public string Curr { get; set; }
        public string MerchantID { get; set; }
        public string MerchantName { get; set; }
        public string PAN { get; set; }
        public string ReceiptToken { get; set; }
        public string ReferenceNumber { get; set; }
        public string toMobileNumber { get; set; }
        public string TransactionSMSTemplate { get; set; }
        public bool IsSendSMS { get; set; }
    }
}
