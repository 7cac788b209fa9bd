/*
 * Records a settlement file type with its creation time, plus an optional bank, merchant and
 * settlement date.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class SettlementAudit
    {
        public long Id { get; set; }
        public long? BankId { get; set; }
        public DateTime CreateDateTime { get; set; }
        public long? MerchantRefId { get; set; }
        public DateTime? SettlementDate { get; set; }
        public int SettlementFileType { get; set; }
    }
}
