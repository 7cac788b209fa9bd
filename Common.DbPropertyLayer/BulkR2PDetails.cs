/*
 * One row of a bulk R2P file, with its raw field values, its validation and insertion messages,
 * and its status.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class BulkR2PDetails
    {
        public int TotalCount { get; set; }
        public long Id { get; set; }
        public string BillNumber { get; set; }
        public long BulkR2PMasterId { get; set; }
        public DateTime CreateDate { get; set; }
        public string CustomerLabel { get; set; }
        /// <summary>
        /// The fees, the amount and TipsEnabled are strings holding the row's text, so they must be
        /// parsed and checked before they are used as numbers or as a flag.
        /// </summary>
        public string FixedConvenienceFees { get; set; }
        public string LoyaltyNumber { get; set; }
        public int MerchantRefId { get; set; }
        public string MobileNumber { get; set; }
        public string PercentageConvenienceFees { get; set; }
        public string PurposeOfTransaction { get; set; }
        public string ReceiverId { get; set; }
        public int RecordStatus { get; set; }
        public int RowNum { get; set; }
        public string TerminalLabel { get; set; }
        public string TipsEnabled { get; set; }
        public string TransactionAmount { get; set; }
        public string TransactionReference { get; set; }
        public string ValidationMessage { get; set; }
        public string InsertionMessage { get; set; }
        /// <summary>
        /// QROrderId is nullable, so a row may carry no order id.
        /// </summary>
        public long? QROrderId { get; set; }
        public DateTime UpdateDate { get; set; }
    }
}
