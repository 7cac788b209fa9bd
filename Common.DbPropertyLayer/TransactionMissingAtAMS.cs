using System;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// An approved transaction of the day that has no AMS transaction yet, as the settlement reads it to add one
    /// </summary>
    public class TransactionMissingAtAMS
    {
        public long TransactionID { get; set; }
        public int TransactionTypeId { get; set; }
        public int MerchantRefID { get; set; }
        public int? AggregatorId { get; set; }
        public long? BankId { get; set; }
        public decimal? TipAmount { get; set; }
        public decimal? FeeAmount { get; set; }
        public decimal AmountTrxn { get; set; }
        public DateTime? CreateDate { get; set; }
    }
}
