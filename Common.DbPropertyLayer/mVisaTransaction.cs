/*
 * Data holder for one card transaction record, with text fields for acquirer, consumer PAN,
 * merchant type and names, terminal, point-of-sale codes and reference number. Id is a plain long,
 * while TransactionId is nullable and stays null until set.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class mVisaTransaction
    {
        public string AcquirerCode { get; set; }
        public string B62 { get; set; }
        public string ConsumerPAN { get; set; }
        public long Id { get; set; }
        public string MerchantType { get; set; }
        public string mVisaMerchantName { get; set; }
        public string mVisaTerminalName { get; set; }
        public string POSCondCode { get; set; }
        public string POSEntryMode { get; set; }
        public string ReferenceNumber { get; set; }
        public long? TransactionId { get; set; }
        public string versions { get; set; }
    }
}
