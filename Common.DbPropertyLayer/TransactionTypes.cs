/*
 * Describes one transaction type: display name, refund flag, message type and processing codes,
 * channel, a report display flag, and an offline flag that may be null.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class TransactionTypes
    {
        public bool IsRefund { get; set; }
        public int TransactionTypeId { get; set; }
        public string DisplayName { get; set; }
        public int? DTFTxnActionCode { get; set; }
        public string MessageTypeID { get; set; }
        public string ProcessingCode { get; set; }
        public int TransactionChannel { get; set; }
        public bool DisplayForReport { get; set; }
        public bool? IsOffline { get; set; }
    }
}
