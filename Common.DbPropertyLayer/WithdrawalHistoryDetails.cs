/*
 * Holds one merchant's amount within a withdrawal history record, linked by WithdrawalHistoryId.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class WithdrawalHistoryDetails
    {
        public long Id { get; set; }
        public decimal? Amount { get; set; }
        public int MerchantRefId { get; set; }
        public long WithdrawalHistoryId { get; set; }
    }
}
