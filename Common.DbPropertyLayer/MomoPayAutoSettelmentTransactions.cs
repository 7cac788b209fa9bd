using System;
using Common.Constants;

namespace Common.DbPropertyLayer
{
    /// <summary>
    /// A MoMo Pay transaction waiting for its automatic settlement
    /// </summary>
    public class MomoPayAutoSettelmentTransactions
    {
        public long Id { get; set; }
        public long TransactionId { get; set; }
        public DateTime CreationDate { get; set; } = DateTime.Now;
        public DateTime SettelmentDate { get; set; }
        public Source Source { get; set; }
        public bool IsRefund { get; set; }
        public bool IsSettled { get; set; }
    }
}
