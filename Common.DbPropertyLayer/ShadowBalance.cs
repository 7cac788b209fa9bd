using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A merchant's running credits and debits: the amounts of its transactions that are not settled yet
    /// </summary>
    public class ShadowBalance
    {
        public long Id { get; set; }
        public int MerchantRefId { get; set; }
        public long? BankId { get; set; }
        public decimal RunningCR { get; set; }
        public decimal RunningDR { get; set; }
        public int RunningCRCount { get; set; }
        public int RunningDRCount { get; set; }
        public decimal? CurrentBalance { get; set; }
        public int AccType { get; set; }
        public decimal? BalanceLimit { get; set; }
        public decimal? BookedBalance { get; set; }
    }
}
