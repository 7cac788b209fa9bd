/*
 * Result of creating a 3-D Secure transaction: a SuccessEnum outcome, a message and the new TxnId.
 * TxnId is an int here, while fetch and update use a long.
 */
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.ThreeDSServer
{
    public class CreateThreeDSTxnRes
    {
        public string Message { get; set; }
        public SuccessEnum Success { get; set; }
        public int TxnId { get; set; }
    }
}
