/*
 * Holds maker, approval and deletion details of a merchant for a bank, with its email and its
 * parent and aggregator merchant ids.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class MerchantData
    {
        public long Id { get; set; }
        public decimal? AggregatorMerchantId { get; set; }
        public DateTime? ApprovalDate { get; set; }
        public int? ApprovalUserId { get; set; }
        public long BankId { get; set; }
        /// <summary>
        /// DeletionDate is a non-null DateTime, so a merchant that was never deleted still reads
        /// DateTime.MinValue, while DeletionUserId stays null.
        /// </summary>
        public DateTime DeletionDate { get; set; }
        public int? DeletionUserId { get; set; }
        public bool IsLocked { get; set; }
        public DateTime? MakerDate { get; set; }
        public int? MakerUserId { get; set; }
        public string MerchantEmail { get; set; }
        /// <summary>
        /// MerchantID is a decimal, matching the decimal MerchantId on Merchant; the two parent ids
        /// are nullable decimals of the same kind.
        /// </summary>
        public decimal MerchantID { get; set; }
        public decimal? ParentMerchantId { get; set; }
        public DateTime UpdatedDate { get; set; }
    }
}
