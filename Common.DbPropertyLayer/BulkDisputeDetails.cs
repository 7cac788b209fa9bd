/*
 * One row of a bulk dispute file, with its row number, validation and insertion messages and
 * status.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class BulkDisputeDetails
    {
        public long Id { get; set; }
        /// <summary>
        /// Amount is kept as the file's text, so it must be parsed before any arithmetic.
        /// </summary>
        public string Amount { get; set; }
        public long ApprovalId { get; set; }
        public long BulkDisputeMasterId { get; set; }
        public DateTime CreateDate { get; set; }
        public string InsertionMessage { get; set; }
        public bool IsCredit { get; set; }
        public DateTime LastUpdateDate { get; set; }
        public string MerchantId { get; set; }
        public int MerchantRefId { get; set; }
        public string Reason { get; set; }
        public int RowNum { get; set; }
        public int Status { get; set; }
        public string Type { get; set; }
        public string ValidationMessage { get; set; }
    }
}
