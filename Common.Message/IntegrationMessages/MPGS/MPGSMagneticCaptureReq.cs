/*
 * A magnetic capture request, shaped like MPGSEmvCaptureReq but using the magnetic variants of the
 * terminal, source-of-funds and transaction types.
 */
using Common.Message.IntegrationMessages;
using System;
using System.Collections.Generic;

namespace Common.Message.IntegrationMessages.MPGS
{
    public class MPGSMagneticCaptureReq : ExternalRequestBase
    {
        public PosTerminalMagneticCaptureReq posTerminal { get; set; }
        public SourceOfFundsMagneticCaptureReq sourceOfFunds { get; set; }
        public TransactionMagneticCaptureReq transaction { get; set; }
        public string apiOperation { get; set; }
    }
}
