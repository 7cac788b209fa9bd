/*
 * Logs one message exchange: the internal and external requests and responses with their times,
 * plus optional links to the transaction, terminal, merchant, batch and host.
 */
using System;

namespace Common.DbPropertyLayer
{
    public class CommunicationLog
    {
        public long Id { get; set; }
        public string InternalRequest { get; set; }
        public string InternalResponse { get; set; }
        public string ExternalRequest { get; set; }
        public string ExternalResponse { get; set; }
        public long? TransactionLogId { get; set; }
        public long? TerminalNodeId { get; set; }
        public int? MerchantRefId { get; set; }
        public int? MessageTypeId { get; set; }
        public int? MessageFormatId { get; set; }
        public int? MessageOriginId { get; set; }
        public long? BatchId { get; set; }
        public long? HostId { get; set; }
        public long CommunicationDuration { get; set; }
        /// <summary>
        /// These timestamps are strings, while CreationDate below is a DateTime, so comparing or
        /// sorting them requires parsing first.
        /// </summary>
        public string RequestDateTime { get; set; }
        public string ServiceName { get; set; }
        public string InternalRequestDateTime { get; set; }
        public string InternalResponseDateTime { get; set; }
        public string ExternalRequestDateTime { get; set; }
        public string ExternalResponseDateTime { get; set; }
        public int? PWMSId { get; set; }
        public DateTime CreationDate { get; set; }
    }
}
