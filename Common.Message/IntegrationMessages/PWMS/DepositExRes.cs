/*
 * Result of a deposit: a success flag, a message and the transaction id as text.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.PWMS
{
    public class DepositExRes
    {
        public string Message { get; set; }
        public bool Success { get; set; }
        public string TxnId { get; set; }
    }
}
