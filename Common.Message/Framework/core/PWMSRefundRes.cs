/*
 * Response to a PWMS refund that carries the external response and its log time as strings, the
 * external transaction id, network and reference numbers, a message, the receiver's account name,
 * account number, name and scheme, and the transaction date.
 */
using Framework.Definitions;
using System;
using System.Collections.Generic;

namespace Common.Message.Framework.core
{
    public class PWMSRefundRes : ResponseBase
    {
        public string ExternalResponse { get; set; }
        public string ExternalResponseLogDateTime { get; set; }
        public string ExternalTxnId { get; set; }
        public string Message { get; set; }
        public string NetworkReference { get; set; }
        public string ReceiverAccountName { get; set; }
        public string ReceiverAccountNumber { get; set; }
        public string ReceiverName { get; set; }
        public string ReceiverScheme { get; set; }
        public string RefNumber { get; set; }
        public DateTime? TxnDate { get; set; }
    }
}
