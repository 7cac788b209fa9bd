using System;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// The MoMo Pay commission of a transaction, kept back from the merchant's automatic settlement
    /// </summary>
    public class MomoPayTransactionCommission
    {
        public long Id { get; set; }
        public long TransactionId { get; set; }
        public decimal? CommissionAmount { get; set; }
    }
}
