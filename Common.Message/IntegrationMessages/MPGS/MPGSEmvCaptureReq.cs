/*
 * An EMV capture request built from its own capture-specific terminal, source-of-funds and
 * transaction types, plus apiOperation.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class MPGSEmvCaptureReq : ExternalRequestBase
    {
        public PosTerminalEmvCaptureReq posTerminal { get; set; }
        public SourceOfFundsEmvCaptureReq sourceOfFunds { get; set; }
        public TransactionEmvCaptureReq transaction { get; set; }
        public string apiOperation { get; set; }
    }
}
