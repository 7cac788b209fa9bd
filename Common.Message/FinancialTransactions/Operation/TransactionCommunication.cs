/*
 * Holds the four messages exchanged for one logged operation: the internal request and response,
 * and the external request and response.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.FinancialTransactions.Operation
{
    /// <summary>
    /// A communication log's messages, decrypted
    /// </summary>
    public class TransactionCommunication
    {
        /// <summary>
        /// Names the operation that the four message fields below belong to.
        /// </summary>
        public string OperationName { get; set; }
        public string InternalRequest { get; set; }
        public string InternalResponse { get; set; }
        public string ExternalRequest { get; set; }
        public string ExternalResponse { get; set; }
    }
}
