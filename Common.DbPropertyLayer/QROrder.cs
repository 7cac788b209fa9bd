/*
 * Maps a QR order to its merchant, terminals and transactions. Most of these links are nullable,
 * so any link left unset reads null.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class QROrder
    {
        public string AdditionalDataField { get; set; }
        public long Id { get; set; }
        public string MerchantReference { get; set; }
        public int? MerchantRefId { get; set; }
        public string OrderId { get; set; }
        public int OrderSource { get; set; }
        public long? PWMSTxnId { get; set; }
        public long? TerminalNodeId { get; set; }
        public long? TransactionId { get; set; }
        public long? Validity { get; set; }
        public string BillNumber { get; set; }
        public long? mVisaOrderId { get; set; }
        /// <summary>
        /// ReqTerminalNodeId is a required int, while TerminalNodeId above is a nullable long, so
        /// comparing the two needs a conversion.
        /// </summary>
        public int ReqTerminalNodeId { get; set; }
        public string TransactionReference { get; set; }
    }
}
