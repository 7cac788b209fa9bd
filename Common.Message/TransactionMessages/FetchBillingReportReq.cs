/*
 * Request for a billing report by bank and date, with an int FeesType and two flags; ByDate is a
 * non-nullable DateTime, so an unset value is DateTime.MinValue.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class FetchBillingReportReq : TransformRequestBase
    {
        public long BankId { get; set; }
        public DateTime ByDate { get; set; }
        public int FeesType { get; set; }
        public bool IsSettlementReport { get; set; }
        public bool IsWindowsServices { get; set; }
    }
}
