/*
 * Request for merchant settlement output: optional bank, a single date or a date range, merchant
 * and settlement id, a FilePrefex string, a service flag, and an int SettlementType defaulting to
 * 0.
 */
using Framework.Definitions.Transform;
using System;
using System.Collections.Generic;

namespace Common.Message.TransactionMessages
{
    public class FetchMerchantSettlementReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        public DateTime? ByDate { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public string FilePrefex { get; set; }
        public bool IsWindowsServices { get; set; }
        public int? MerchantRefId { get; set; }
        public string SettlementId { get; set; }
        public int SettlementType { get; set; }
    }
}
