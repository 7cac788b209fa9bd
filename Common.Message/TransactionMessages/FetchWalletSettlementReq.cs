/*
 * Request selecting wallet settlement output by optional bank and date range, with a
 * FetchSettlementFileType value that defaults to that enum's zero value.
 */
using Common.Constants;
using System;
using System.Collections.Generic;
using Framework.Definitions.Transform;

namespace Common.Message.TransactionMessages
{
    public class FetchWalletSettlementReq : TransformRequestBase
    {
        public long? BankId { get; set; }
        public DateTime? DateFrom { get; set; }
        public DateTime? DateTo { get; set; }
        public FetchSettlementFileType FileType { get; set; }
    }
}
