/*
 * Splits an amount into a card part and a point part, each a long, linked to a point transaction
 * and an optional card transaction.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class PointDetail
    {
        public long Id { get; set; }
        public long? CardTransactionId { get; set; }
        public long PointTransactionId { get; set; }
        public long TotalAmountByCard { get; set; }
        public long TotalAmountByPoint { get; set; }
        public long? RedeemedTouchPoints { get; set; }
    }
}
