/*
 * Records one SMS for a mobile number with its API type, its status text and an optional bank.
 */
using System;

namespace Common.DbPropertyLayer
{
    public class SmsLog
    {
        public long Id { get; set; }
        public string SMSAPIType { get; set; }
        public string MobileNumber { get; set; }
        public string Message { get; set; }
        public string Status { get; set; }
        public long? BankId { get; set; }
        public DateTime CreationDate { get; set; }
    }
}
