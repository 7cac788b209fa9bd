/*
 * Request to reverse a transaction: the merchant and terminal, the host, the external request
 * message, the system trace number, the fingerprint reference, the local date-time, a web-request
 * flag, and the transaction, fee and tip amounts, all held as strings.
 */
using Common.DbPropertyLayer;
using Common.Message.IntegrationMessages;
using Framework.Definitions;
using System;
using System.Collections.Generic;

namespace Common.Message.Framework.core
{
    public class ReversalTransactionReq : RequestBase
    {
        public string AmountTrxn { get; set; }
        public Merchant CurrentMerchant { get; set; }
        public Terminal CurrentTerminal { get; set; }
        public string DateTimeLocalTrxn { get; set; }
        public string FeeAmount { get; set; }
        public string FingerPrintReference { get; set; }
        public int HostId { get; set; }
        public bool IsWebRequest { get; set; }
        public ExternalRequestBase Message { get; set; }
        public string SystemTraceNr { get; set; }
        public string TipAmount { get; set; }
    }
}
