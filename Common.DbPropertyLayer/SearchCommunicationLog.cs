/*
 * Represents one row of a communication log search: the internal and external request and response
 * texts, with their log times kept as strings.
 */
using System;
using System.Collections.Generic;

namespace Common.DbPropertyLayer
{
    public class SearchCommunicationLog
    {
        public long? BatchId { get; set; }
        public string ExternalRequest { get; set; }
        public string ExternalRequestLogDateTime { get; set; }
        public string ExternalResponse { get; set; }
        public string ExternalResponseLogDateTime { get; set; }
        public int? FileIndex { get; set; }
        public long Id { get; set; }
        public DateTime? InsertionDate { get; set; }
        public string InternalRequest { get; set; }
        public string InternalRequestLogDateTime { get; set; }
        public string InternalResponse { get; set; }
        public string InternalResponseLogDateTime { get; set; }
        public int? MerchantId { get; set; }
        public int? MessageFormat { get; set; }
        public int? MessageType { get; set; }
        public int? PWMSId { get; set; }
        public string ServiceName { get; set; }
        /// <summary>
        /// TerminalId is a nullable long here, while several other classes hold terminal ids as
        /// decimals.
        /// </summary>
        public long? TerminalId { get; set; }
        /// <summary>
        /// TotalCount sits on each row, as in the other Search classes, so the overall match count
        /// travels with every result item instead of a separate wrapper.
        /// </summary>
        public int TotalCount { get; set; }
        public long? TransactionLogId { get; set; }
    }
}
