/*
 * A billing file for a bank and settlement date that keeps both its content and its serialized
 * data; InvoiceNumber may be null.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class BillingHistoryFiles
    {
        public long Id { get; set; }
        public long BankId { get; set; }
        public DateTime CreateDate { get; set; }
        public string FileContent { get; set; }
        public string FileDataSerialized { get; set; }
        public int? InvoiceNumber { get; set; }
        public DateTime SettlementDate { get; set; }
        public int SettlementTypeId { get; set; }
    }
}
